using System.Collections.Generic;

using System.IO;

using AlbeNex.LR.Core;
using AlbeNex.LR.Math;
using AlbeNex.LR.Common;

using System.Xml;

namespace AlbeNex.LR.Core6
{
    /// <summary>
    /// Created from DataIF.xml
    /// </summary>
    public class AssemblyIo
    {
        /// <summary>
        /// Created from DataIF.xml
        /// </summary>
        public AssemblyIo()
        {
            
        }

        /// <summary>
        /// Read ascii file containing point definitions and create datum and shape objects and
        /// add these objects to pointset.
        /// </summary>
        /// <param name="inFileName">An absolute or relative file name to read data from.</param>
        /// <param name="pSet">A destination to placed created pointset elements.</param>
        /// <param name="matSet">A material set with name(s) defined in data file.</param>
        public static void ReadPoints(string inFileName, Projection proj,
            SurfacePropertySet priorFaceSet,
            MaterialVectorSet matSet)
        {
            // All reading is handed to Core6_Wrapper; this class adds no checks of its own, so
            // null or missing files are handled there.
            Core6_Wrapper.DataIf_ReadPoints(inFileName, proj, priorFaceSet, matSet);
        }
        /// <summary>
        /// Read ascii file containing point definitions and create datum and shape objects and
        /// add these objects to pointset. This functions converts a previous version of pointset
        /// file by detecting and converting any Datum, prior Face, and material set to the updated format.
        /// Any data points of type PSD is ruled as 'unusable'.
        /// </summary>
        /// <param name="inFileName">An absolute or relative file name to read data from.</param>
        /// <param name="pSet">A destination to placed created pointset elements.</param>
        public static void ReadPointsVer5(string inFileName, Projection proj)
        {
            // Takes only the projection, with no prior face set or material set, so any conversion
            // of older datums, faces and materials is left to the wrapper.
            Core6_Wrapper.DataIf_ReadPointsVer5(inFileName, proj);
        }


        /// <param name="f">Opened text file.</param>
        /// <returns>True if the file meets qualifications. False otherwise.</returns>
        public static bool IsVersionedPointFile(TextReader f)
        {
            bool retval;
            // The reader is passed on as given and is not closed here; the caller keeps ownership
            // of it and of its position.
            retval = Core6_Wrapper.DataIf_IsVersionedPointFile(f);
            return retval;
        }

        /// <summary>
        /// Save an xml data containing datums, shape, measurements, and materials in PointSet PropertiesSet
        /// along with custom properties into a node.
        /// </summary>
        /// <param name="columns">Column information. Each key entry defines the copier to use.</param>
        /// <param name="outNode">Output XmlNode to append to.</param>
        /// <param name="rows">rows definition to copy. A list order defined the row order to copy.</param>
        /// <returns>TRUE if data was successfully published. FALSE otherwise.</returns>
        public static bool PublishDataViewV6(Dictionary<eDataColumn, StringList> columns, XmlNode outNode, List<int> rows)
        {
            bool retval;
            // The row list order sets the order of the rows written under outNode, and each column
            // key selects the copier used for it.
            retval = Core6_Wrapper.DataIf_PublishDataViewV6(columns, outNode, rows);
            return retval;
        }

        /// <summary>
        /// Save an xml data containing datums, shape, measurements, and materials in PointSet PropertiesSet
        /// along with custom properties into a node.
        /// </summary>
        /// <param name="includeNact">True will include the nominal-actual element. False otherwise.</param>
        /// <param name="columns">Column information. Each key entry defines the copier to use.</param>
        /// <param name="outNode">Output XmlNode to append to.</param>
        /// <param name="rows">rows definition to copy. A list order defined the row order to copy.</param>
        /// <returns>TRUE if data was successfully published. FALSE otherwise.</returns>
        public static bool PublishDataViewV6_2(bool includeNact, Dictionary<eDataColumn, StringList> columns, XmlNode outNode, List<int> rows)
        {
            bool retval;
            // Same as PublishDataViewV6 but with the flag that includes or leaves out the
            // nominal-actual element.
            retval = Core6_Wrapper.DataIf_PublishDataViewV6_2(includeNact, columns, outNode, rows);
            return retval;
        }

        /// <summary>
        /// Save an XML file containing points in the data view, PointSet materials, Datums, and Shapes.
        /// </summary>
        /// <param name="columns">A Column-keyed selection file.</param>
        /// <param name="publishFileName">Feature callout definition file. This string can be empty.</param>
        /// <param name="rows">Rows numbers to publish</param>
        /// <returns>TRUE if the file was save. FALSE otherwise.</returns>
        public static bool PublishDataViewV6File(Dictionary<eDataColumn, StringList> columns, 
            TextWriter publishFileName, List<int> rows)
        {
            bool retval;
            // Despite its name, publishFileName is a TextWriter; the caller opens it and is
            // responsible for closing it.
            retval = Core6_Wrapper.DataIf_PublishDataViewV6ToFile(columns, publishFileName, rows);
            return retval;
        }

        
        /// <summary>
        /// Saves Datum, Shape and measurement to a file.
        /// </summary>
        /// <param name="fileName">An absolute or relative file name to save data in.</param>
        public static void SavePointElements(string fileName)
        {
            // Takes only a file name, so the datums, shapes and measurements that are saved come
            // from whatever the wrapper holds, not from arguments.
            Core6_Wrapper.DataIf_SavePointElements(fileName);
        }
    }
}
