using System;
using System.Collections.Generic;
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using Newtonsoft.Json;
using AlbeNex.LR.LibFel;
namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Stores result data from a measured edge target
    /// </summary>
    [MeasuresFeaturesOfType(typeof(EdgeFeature))]
    internal class EdgeTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Constructs a <see cref="EdgeTargetResult">EdgeTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        [JsonConstructor]
        public EdgeTargetResult(EdgeTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "Edge")
        {
            
        }

        /// <summary>
        /// Measured location of point
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location 
        {
            get
            {
                // The dictionary key "MeasuredPoint" differs from the public name Location. Only
                // the key is stored and copied, and the GEAPIOutputGeometry attribute carries the
                // public name.
                return GetOutputGeometryValue<Point3D>("MeasuredPoint");
            }
            set
            {
                SetOutputGeometryValue("MeasuredPoint", value);
            }
        }

        #region IConfidenceResuls
        /// <summary>
        /// Measured quality
        /// </summary>
        [GEAPIOutputGeometry("Quality")]
        public double Quality
        {
            get
            {
                // A missing key yields 0.0.
                return GetOutputGeometryValue<double>("Quality");
            }
            set
            {
                SetOutputGeometryValue("Quality", value);
            }
        }
        #endregion

    }

    /// <summary>
    /// Stores result data from a measured threaded hole target
    /// </summary>
    [MeasuresFeaturesOfType(typeof(ThreadedHoleFeature))]
    internal class ThreadedHoleTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Constructs a <see cref="ThreadedHoleTargetResult">ThreadedHoleTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        [JsonConstructor]
        public ThreadedHoleTargetResult(ThreadedHoleTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "ThreadedHole")
        {

        }

        /// <summary>
        /// Measured center location of cylinder (see <see cref="Axis">Axis</see> property)
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            get
            {
                return GetOutputGeometryValue<Point3D>("FittedCylinderCenter");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderCenter", value);
            }
        }

        /// <summary>
        /// Measured axis direction of cylinder
        /// </summary>
        [GEAPIOutputGeometry("Axis")]
        public Vector3D Axis
        {
            get
            {
                // The axis is stored as a Point3D under the dictionary key and converted at the
                // boundary. The setter must cast the same way, or SetOutputGeometryValue's type
                // check throws on the next set.
                return (Vector3D)GetOutputGeometryValue<Point3D>("FittedCylinderAxis");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderAxis", (Point3D)value);
            }
        }

        /// <summary>
        /// Measured radius of cylinder
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Radius")]
        public double Radius
        {
            get
            {
                return GetOutputGeometryValue<double>("FittedCylinderRadius");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderRadius", value);
            }
        }
    }

    /// <summary>
    /// Stores result data from a measured stud target
    /// </summary>
    [MeasuresFeaturesOfType(typeof(StudFeature))]
    internal class StudTargetResult : LibFelTargetResultBase, ILocationResult
    {
        /// <summary>
        /// Constructs a <see cref="StudTargetResult">StudTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        [JsonConstructor]
        public StudTargetResult(StudTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "Stud")
        {

        }

        /// <summary>
        /// Measured center location of cylinder (see <see cref="Axis">Axis</see> property)
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            get
            {
                return GetOutputGeometryValue<Point3D>("FittedCylinderCenter");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderCenter", value);
            }
        }

        /// <summary>
        /// Measured axis direction of cylinder
        /// </summary>
        [GEAPIOutputGeometry("Axis")]
        public Vector3D Axis
        {
            get
            {
                return (Vector3D)GetOutputGeometryValue<Point3D>("FittedCylinderAxis");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderAxis", (Point3D)value);
            }
        }

        /// <summary>
        /// Measured radius of cylinder
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Radius")]
        public double Radius
        {
            get
            {
                return GetOutputGeometryValue<double>("FittedCylinderRadius");
            }
            set
            {
                SetOutputGeometryValue("FittedCylinderRadius", value);
            }
        }
    }

    /// <summary>
    /// Stores result data from a measured slot target
    /// </summary>
    [MeasuresFeaturesOfType(typeof(SlotFeature))]
    internal class SlotTargetResult : LibFelTargetResultBase, ILocationResult, IDirectionResult
    {
        /// <summary>
        /// Constructs a <see cref="SlotTargetResult">SlotTargetResult</see>
        /// </summary>
        /// <param name="target">Target of this result</param>
        /// <param name="poseResult">Parent result</param>
        [JsonConstructor]
        public SlotTargetResult(SlotTarget target = null, PoseResult poseResult = null) : base(target, poseResult, "Slot")
        {

        }

        /// <summary>
        /// Fitted length of slot
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Length")]
        public double Length
        {
            get
            {
                return GetOutputGeometryValue<double>("Length");
            }
            set
            {
                SetOutputGeometryValue("Length", value);
            }
        }

        /// <summary>
        /// Measured width of slot
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Width")]
        public double Width
        {
            get
            {
                return GetOutputGeometryValue<double>("Width");
            }
            set
            {
                SetOutputGeometryValue("Width", value);
            }
        }
        /// <summary>
        /// Measured location of target
        /// </summary>
        [LinearValue]
        [GEAPIOutputGeometry("Location")]
        public Point3D Location
        {
            get
            {
                return GetOutputGeometryValue<Point3D>("MeasuredPoint");
            }
            set
            {
                SetOutputGeometryValue("MeasuredPoint", value);
            }
        }

        /// <summary>
        /// Measured normal of target
        /// </summary>
        [GEAPIOutputGeometry("Normal")]
        public Vector3D Normal
        {
            get
            {
                // Unlike PVI and threaded holes, this key is stored as Vector3D. Mixing Point3D
                // and Vector3D for the same key fails the type check in SetOutputGeometryValue.
                return GetOutputGeometryValue<Vector3D>("MeasuredNormal");
            }
            set
            {
                SetOutputGeometryValue("MeasuredNormal", value);
            }
        }

        /// <summary>
        /// Measured tangent of target
        /// </summary>
        [GEAPIOutputGeometry("Tangent")]
        public Vector3D Tangent
        {
            get
            {
                return GetOutputGeometryValue<Vector3D>("MeasuredTangent");
            }
            set
            {
                SetOutputGeometryValue("MeasuredTangent", value);
            }
        }
    }
    
    /// <summary>
    /// Object model results to use when a native FEL type is not part of the API
    /// </summary>
    internal sealed class LibFelTargetResult : LibFelTargetResultBase
    {
        /// <summary>
        /// Constructs a LibFelTargetResult
        /// </summary>
        /// <param name="target"></param>
        /// <param name="parent"></param>
        public LibFelTargetResult(ITarget target = null, PoseResult parent = null) : base(target, parent)
        {
            
        }
        
        /// <summary>
        /// Returns a dictionary of travler info, which is useful for dynamically setting any values on the import side not provided here.
        /// </summary>
        new public Dictionary<string, object> OutputGeometry
        {
            get
            {
                lock (LockObj)
                {
                    // The live dictionary is returned, not a copy, so callers can change it after
                    // the lock is released and even after Freeze, because the dictionary itself
                    // never checks the frozen state.
                    return base.OutputGeometry;
                }
            }
        }
    }

    /// <summary>
    /// Acts as a base class for targets that synthesize FEL features
    /// </summary>
    internal class LibFelTargetResultBase : TargetResult
    {
        /// <summary>
        /// Dictionary used to hold OutputGeometry values
        /// </summary>
        Dictionary<string, object> _outputGeometry = new Dictionary<string, object>();

        /// <summary>
        /// Constructs a LibFel result from a set of initialization data
        /// </summary>
        /// <param name="target">Target that this result measured</param>
        /// <param name="parent">Pose result that contains this result</param>
        /// <param name="libFelTargetType">Defines the dictionary elements (and default value) constructed for read/write from libfel. Intended to be used by derived classes.</param>
        protected LibFelTargetResultBase(ITarget target = null, PoseResult parent = null, string libFelTargetType = null) : base(target, parent)
        {
            // This runs from the base constructor chain before any derived constructor body, so
            // overrides of InitFromLibFel see derived fields that are not yet initialized.
            InitFromLibFel(libFelTargetType);
        }

        #region IFreezable
        /// <summary>
        /// Copies properties from one instance to another
        /// </summary>
        /// <param name="tr">Values to copy from</param>
        public override void CopyValuesFrom(TargetResult tr)
        {
            lock (LockObj)
            {
                ThrowIfFrozen();
                base.CopyValuesFrom(tr);  // sets success and time properties applicable to base class
                // The cast throws InvalidCastException if tr is not a LibFelTargetResultBase.
                // Base.CopyValuesFrom has already run by then, so success state may be partly
                // copied.
                LibFelTargetResultBase lftr = (LibFelTargetResultBase)tr; // other code ensures type

                // The source dictionary is enumerated without taking lftr.LockObj. Values are
                // copied by reference, so mutable geometry objects are shared between the two
                // results.
                OutputGeometry.Clear();
                foreach (var outputGeoDictKVP in lftr.OutputGeometry)
                {
                    OutputGeometry.Add(outputGeoDictKVP.Key, outputGeoDictKVP.Value);
                }
            }
        }
        #endregion

        /// <summary>
        /// OutputGeometry values
        /// </summary>
        /// <remarks>
        /// Use this to access native FEL output properties
        /// </remarks>
        protected Dictionary<string, object> OutputGeometry
        {
            get { return _outputGeometry; }
        }

        /// <summary>
        /// Accessor to get an value from the <see cref="OutputGeometry">OutputGeometry</see> values
        /// </summary>
        /// <typeparam name="T">Type of value to get</typeparam>
        /// <param name="name">Name of the property to get the value of</param>
        /// <returns>Value</returns>
        /// <remarks>
        /// Use this to access native FEL properties not covered by other Result type properties. OutputGeometry class documentation lists native output
        /// geometry names and types reserved for GE use.
        /// </remarks>
        public T GetOutputGeometryValue<T>(string name)
        {
            lock (LockObj)
            {
                try
                {
                    // A missing key returns a new T rather than throwing. For example, a missing
                    // double gives 0.0, and a missing Point3D gives its parameterless instance.
                    if (OutputGeometry.ContainsKey(name))
                    {
                        // A stored value of a different type throws InvalidCastException here,
                        // which is not caught. Only MissingMethodException from CreateInstance is
                        // caught.
                        return (T)OutputGeometry[name];
                    }
                    else
                    {
                        // For reference types without a public parameterless constructor,
                        // CreateInstance throws MissingMethodException, and the catch below
                        // returns null.
                        return Activator.CreateInstance<T>();
                    }
                }
                catch (MissingMethodException)
                {
                    // can't immediately convert to T
                    return default(T);
                }
            }
        }

        /// <summary>
        /// Accessor to set an value from the <see cref="OutputGeometry">OutputGeometry</see> values
        /// </summary>
        /// <typeparam name="T">Type of value to set</typeparam>
        /// <param name="name">Name of the property to set the value of</param>
        /// <param name="value">Value</param>
        /// <remarks>
        /// Use this to access native FEL properties not covered by other Result type properties. OutputGeometry class documentation lists native output
        /// geometry names and types reserved for GE use.
        /// </remarks>
        public void SetOutputGeometryValue<T>(string name, T value)
        {
            lock (LockObj)
            {
                ThrowIfFrozen();
                if (OutputGeometry.ContainsKey(name))
                {
                    // A key seeded as null accepts any type once. After that the first stored type
                    // becomes fixed for the key.
                    if (OutputGeometry[name] != null && !(OutputGeometry[name] is T))
                    {
                        throw ExceptionHelper.Log(new ArgumentException(string.Format("OutputGeometry setting named '{0}' is not of type '{1}'", name, typeof(T).Name)));
                    }
                    OutputGeometry[name] = value;
                }
                else
                {
                    // Unknown keys are added freely, so a misspelled name creates a new entry
                    // instead of failing.
                    OutputGeometry[name] = value;
                }
            }
        }

        /// <summary>
        /// Initializes OutputGeometry dictionary from a libfel feature type and measurement category
        /// </summary>
        /// <param name="libFelTargetType">LibFel type canonical feature name</param>
        protected virtual void InitFromLibFel(string libFelTargetType)
        {
            lock (LockObj)
            {
                ThrowIfFrozen();
                OutputGeometry.Clear();
                // A null type leaves the dictionary empty, which is the case for
                // LibFelTargetResult built without a feature name.
                if (libFelTargetType == null)
                {
                    return;
                }
                // Keys and default values come from the feature descriptor's Measurement settings,
                // so those defaults set the types the typed setters must match.
                LibFelHelper.InitializeDictionaryFromFeatureDescriptor(LibFelHelper.LibFelFeatureDescriptor(libFelTargetType), FeatureSettingCategory.Measurement, OutputGeometry);
            }
        }
    }
    
}
