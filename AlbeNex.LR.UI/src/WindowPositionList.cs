using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using AlbeNex.LR.Common;

namespace AlbeNex.LR.UI
{
    /// <summary>
    /// Remembers where each form was last shown, keyed by the form's title. A position stored
    /// with persist set is also kept in the LR registry key, so it outlives the program.
    /// </summary>
    internal class WindowPositionList
    {
        private const string RegPrefix = "WindowPosition_";
        private readonly Dictionary<string, Rectangle> _positions = new Dictionary<string, Rectangle>();

        public void StoreWindowPosition(string name, Rectangle rect, bool persist)
        {
            if (name == null)
                return;

            lock (_positions)
            {
                _positions[name] = rect;
            }

            if (persist)
            {
                LRRegistry.SetRegValueStr(RegPrefix + name, string.Format(CultureInfo.InvariantCulture,
                    "{0},{1},{2},{3}", rect.X, rect.Y, rect.Width, rect.Height));
            }
        }

        /// <summary>
        /// Returns Rectangle.Empty (width 0) when nothing is stored for the name.
        /// </summary>
        public Rectangle GetWindowPosition(string name)
        {
            if (name == null)
                return Rectangle.Empty;

            lock (_positions)
            {
                Rectangle rect;
                if (_positions.TryGetValue(name, out rect))
                    return rect;
            }

            string stored = LRRegistry.GetRegValueStr(RegPrefix + name, string.Empty);
            if (string.IsNullOrEmpty(stored))
                return Rectangle.Empty;

            string[] parts = stored.Split(',');
            int x, y, w, h;
            if (parts.Length == 4 &&
                int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out x) &&
                int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out y) &&
                int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out w) &&
                int.TryParse(parts[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out h))
            {
                return new Rectangle(x, y, w, h);
            }

            return Rectangle.Empty;
        }
    }
}
