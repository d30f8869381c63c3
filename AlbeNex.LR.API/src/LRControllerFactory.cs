/*
 * Creates a public controller by mapping the API scanner type to the internal enum, asking the
 * selector's factory for a controller and wrapping the result.
 */
using AlbeNex.LR.API;
using AlbeNex.LR.Common;
using AlbeNex.LR.Controller;
using AlbeNex.LR.Core;
using AlbeNex.LR.Selector;
using System;

namespace AlbeNex.LR.API
{
    public class LRControllerFactory
    {
        /// <summary>
        /// Creates a controller for the specified scanner type.
        /// </summary>
        public static LRController Create(ScannerType scannerType)
        {
            var controller = AlbeNex.LR.Selector.ControllerFactory.Create(scannerType.ToInternal());
            // A null from the internal factory is reported as an invalid scannerType argument,
            // which ToAPIException also logs.
            if (controller == null)
                throw new ArgumentException("Invalid argument", "scannerType").ToAPIException();
            return new LRController(controller);
        }
    }
}
