using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.ToolkitUI.InField_Diagnostics.External_Tuning
{
    /// <summary>
    /// Named stores of chart placements, each keyed by chart name.
    /// </summary>
    internal class ChartLocationStorage
    {
        private readonly Dictionary<string, ChartLocationStore> _stores = new Dictionary<string, ChartLocationStore>();

        internal IEnumerable<KeyValuePair<string, ChartLocationStore>> Stores => _stores;

        /// <summary>
        /// The store of the given name; an absent store is created empty.
        /// </summary>
        public ChartLocationStore RetrieveStore(string name)
        {
            if (!_stores.TryGetValue(name, out var store))
            {
                store = new ChartLocationStore();
                _stores[name] = store;
            }

            return store;
        }
    }

    internal class ChartLocationStore
    {
        /// <summary>
        /// Placement of a chart never saved before.
        /// </summary>
        private static readonly ChartLocation DefaultLocation = new ChartLocation(100, 100, 640, 480);

        internal readonly Dictionary<string, ChartLocation> Locations = new Dictionary<string, ChartLocation>();

        public ChartLocation GetWindowLocation(string chart)
        {
            var l = Locations.TryGetValue(chart, out var saved) ? saved : DefaultLocation;
            return new ChartLocation(l.Top, l.Left, l.Width, l.Height);
        }

        public void UpdateLocation(string chart, ChartLocation location)
        {
            Locations[chart] = location;
        }
    }

    /// <summary>
    /// Reads and writes the chart placements in the user's application data folder.
    /// </summary>
    internal class ChartLocationStorageHandler
    {
        private readonly string _file;

        public ChartLocationStorageHandler()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AlbeNex", "ChartLocations.xml"))
        {
        }

        public ChartLocationStorageHandler(string file)
        {
            _file = file;
        }

        /// <summary>
        /// The saved placements, an empty storage when none were saved, or null when the file cannot be read.
        /// </summary>
        public ChartLocationStorage Load()
        {
            var storage = new ChartLocationStorage();
            if (!File.Exists(_file))
            {
                return storage;
            }

            try
            {
                foreach (var s in XDocument.Load(_file).Root.Elements("Store"))
                {
                    var store = storage.RetrieveStore((string)s.Attribute("Name"));
                    foreach (var c in s.Elements("Chart"))
                    {
                        store.UpdateLocation((string)c.Attribute("Name"), new ChartLocation(
                            (int)c.Attribute("Top"), (int)c.Attribute("Left"), (int)c.Attribute("Width"), (int)c.Attribute("Height")));
                    }
                }

                return storage;
            }
            catch (Exception ex)
            {
                MError.Dismiss("Unable to read the chart locations", ex);
                return null;
            }
        }

        public void Save(ChartLocationStorage storage)
        {
            var root = new XElement("ChartLocations",
                storage.Stores.Select(s => new XElement("Store", new XAttribute("Name", s.Key),
                    s.Value.Locations.Select(c => new XElement("Chart", new XAttribute("Name", c.Key),
                        new XAttribute("Top", c.Value.Top.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Left", c.Value.Left.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Width", c.Value.Width.ToString(CultureInfo.InvariantCulture)),
                        new XAttribute("Height", c.Value.Height.ToString(CultureInfo.InvariantCulture)))))));
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                new XDocument(root).Save(_file);
            }
            catch (Exception ex)
            {
                MError.Dismiss("Unable to save the chart locations", ex);
            }
        }
    }
}
