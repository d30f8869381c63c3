using System.Collections.Generic;
using System.Linq;
using AlbeNex.LR.Controller.DiscoverableTargets;
using AlbeNex.LR.Common;
using System.Drawing;
using System;
using AlbeNex.LR.UI;
using System.Reflection;
using AlbeNex.LR.API;

namespace AlbeNex.LR.API.DiscoverableTargets
{
	/// <summary>
	/// Wrapper around internal SettingDescriptor class; for UI display only
	/// </summary>
	public class TargetSettingDescriptor
	{
		internal SettingDescriptor Descriptor { get; set; }
		internal TargetSettingDescriptor(SettingDescriptor desc)
		{
			Descriptor = desc;
		}
        private TargetSettingDescriptor()
        {

        }

        /// <summary>
        /// Name of proeprty (globally unique)
        /// </summary>
		public string Name { get { return Descriptor.Name; } }

        /// <summary>
        /// Property name used for display
        /// </summary>
        public string LocalizedName { get { return Descriptor.LocalizedName; } }

        /// <summary>
        /// Usage description
        /// </summary>
        public string Description { get { return Descriptor.Description; } }
		#region Setting property types
		/// <summary>
		/// Property's underlying type
		/// </summary>
		public Type SettingType { get { return Descriptor.SettingType; } }
        /// <summary>
        /// Unit type for numeric properties
        /// </summary>
		public UnitType UnitType 
		{ 
			get 
			{ 
				// Any internal unit value not listed maps to Unknown instead of throwing.
				switch( Descriptor.UnitType)
				{
					case SettingDescriptor.SettingUnitType.Unitless: return UnitType.Unitless;
					case SettingDescriptor.SettingUnitType.Angular: return UnitType.Angular;
                    case SettingDescriptor.SettingUnitType.Linear: return UnitType.Linear;
					case SettingDescriptor.SettingUnitType.Temperature: return UnitType.Temperature;
					case SettingDescriptor.SettingUnitType.Pressure: return UnitType.Pressure;
					default: return UnitType.Unknown;
				}
			}
		}
		#endregion

        /// <summary>
        /// Target default value
        /// </summary>
		public object DefaultValue { get { return Descriptor.DefaultValue; } }

        /// <summary>
        /// Property group name
        /// </summary>
        public string CategoryName { get { return Descriptor.CategoryName; } }
		
        /// <summary>
        /// Denotes if property is display in advanced/filtered-out mode
        /// </summary>
		public  bool IsAdvancedSetting { get { return Descriptor.IsAdvancedSetting; } }
	}

    /// <summary>
    /// API target descriptor; internal class is wrapped to shield external client from internal changes
    /// </summary>
    class TargetDescriptorAdapter : ITargetDescriptor
    {
        private AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor Descriptor { get; set; }
        internal TargetDescriptorAdapter (AlbeNex.LR.Controller.DiscoverableTargets.ITargetDescriptor desc)
        {
            Descriptor = desc;
        }

        /// <summary>
        /// Unique (within scope of the library) name
        /// </summary>
        public string Name { get { return Descriptor.Name; } }
        /// <summary>
        /// Display name
        /// </summary>
        public string LocalizedName { get { return Descriptor.LocalizedName; } }
        /// <summary>
        /// Usage description
        /// </summary>
        public string Description { get { return Descriptor.Description; } }
        /// <summary>
        /// Target version
        /// </summary>
        public int[] Version { get { return Descriptor.Version; } }
        /// <summary>
        /// Target type
        /// </summary>
        public Type TargetType { get { return Descriptor.TargetType; } }

        /// <summary>
        /// Reports the file of the assembly defining the descriptor's own class, which can differ
        /// from the assembly of TargetType.
        /// </summary>
        public string Location { get { return Descriptor.GetType().Assembly.Location; } }

        /// <summary>
        /// Internal types with no API counterpart become null entries in the sequence instead of
        /// being dropped.
        /// </summary>
        public IEnumerable<Type> InputGeometryType { get { return Descriptor.InputGeometryType.Select(x => x.InputGeometryInternalToApi()); } }

        public IEnumerable<Type> OutputGeometryType { get { return Descriptor.OutputGeometryType.Select(x => x.OutputGeometryInternalToApi()); } }

        /// <summary>
        /// Lazily evaluated; each enumeration creates new wrapper objects.
        /// </summary>
        public IEnumerable<TargetSettingDescriptor> Settings { get { return Descriptor.Settings.Select(x => new TargetSettingDescriptor(x)); } }
        public ITarget CreateNewTargetInstance() { return new TargetAdapter(Descriptor.CreateNewTargetInstance()); }

        /// <summary>
        /// Target icon (used for UI presentation)
        /// </summary>
        public Icon TargetIcon { get { return Descriptor.TargetIcon; } }
    }

    /// <summary>
    /// API target instance; internal class wrapped to shield API user from internal changes 
    /// </summary>
    class TargetAdapter : ITarget
    {
        private AlbeNex.LR.Controller.DiscoverableTargets.ITarget Target { get; set; }

        internal TargetAdapter(AlbeNex.LR.Controller.DiscoverableTargets.ITarget target)
        {
            Target = target;
            // A null target is accepted here, but every member below would then fail and surface
            // through the API exception conversion.
            if (target != null)
            {
                // Subscribing ties this adapter's lifetime to the internal target's, and the
                // subscriptions are never removed.
                target.OnTargetFinished += Target_OnTargetFinished;
                target.OnTargetProgress += Target_OnTargetProgress;
                target.OnTargetStatus += Target_OnTargetStatus;
            }
        }

        private void Target_OnTargetStatus(object sender, TargetStatusEventArgs e)
        {
            if (OnTargetStatus != null)
            {
                // Handlers see this adapter as sender, never the internal target.
                OnTargetStatus(this, new LRTargetStatusEventArgs(e));
            }
        }

        private void Target_OnTargetProgress(object sender, TargetOutputGeometry e)
        {
            if (OnTargetProgress != null)
            {
                OnTargetProgress(this, new LRTargetOutputEventArgs(e));
            }
        }

        private void Target_OnTargetFinished(object sender, TargetOutputGeometry e)
        {
            if (OnTargetFinished != null)
            {
                OnTargetFinished(this, new LRTargetOutputEventArgs(e));
            }
        }

        public event System.EventHandler<LRTargetStatusEventArgs> OnTargetStatus;
        public event System.EventHandler<LRTargetOutputEventArgs> OnTargetProgress;
        public event System.EventHandler<LRTargetOutputEventArgs> OnTargetFinished;
        
        /// <summary>
        /// Get the target descriptor for the underlying target instance
        /// </summary>
        public ITargetDescriptor TargetDescriptor
        {
            get
            {
                try
                {
                    return new TargetDescriptorAdapter(Target.TargetDescriptor); 
                }
                catch (Exception ex)
                {
                    // All members convert internal exceptions to API exceptions so clients only
                    // see API exception types.
                    throw LRErrorSupport.ToAPIException(ex);
                }
            }
        }
        
        public void BeginExecute(LRController controller)
        {
            try
            {
                if (controller == null)
                {
                    throw new ArgumentNullException("controller", "Controller cannot be null").Log();
                }
                // Execution is refused with a busy error while a modal form is open on the
                // controller UI; a UI that is not IClrUIInternal makes this line throw instead.
                if ((controller.UI.IUI as IClrUIInternal).ClrFormTracker.ModalFormOpen)
                {
                    throw new LRDeviceBusyException(null, null);
                }
                Target.BeginExecute(controller.IController);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public void CancelExecution()
        {
            try
            {
                Target.CancelExecution();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public bool IsExecuting
        {
            get
            {
                try
                {
                    return Target.IsExecuting;
                }
                catch (Exception ex)
                {
                    throw LRErrorSupport.ToAPIException(ex);
                }
            }
        }

        public void Reset()
        {
            try
            {
                Target.Reset();
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        public IInputGeometry InputGeometry
        {
            get
            {
                try
                {
                    // A null internal geometry maps to null instead of failing in the conversion
                    // below.
                    if (Target.InputGeometry == null)
                        return null;
                    return Target.InputGeometry.ToApi();
                }
                catch (Exception ex)
                {
                    throw LRErrorSupport.ToAPIException(ex);
                }
            }

            set
            {
                try
                {
                    if (value == null)
                        Target.InputGeometry = null;
                    else
                        Target.InputGeometry = ((LRInputGeometryBase)value).ToInternal();
                }
                catch (Exception ex)
                {
                    throw LRErrorSupport.ToAPIException(ex);
                }
            }
        }

        public void SetSettingValue(string name, object value)
        {
            try
            {
                Target.SetSettingValue(name, value);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
            
        }

        public object GetSettingValue(string name)
        {
            try
            {
               return Target.GetSettingValue(name);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }
    }
    /// <summary>
    /// Target discovery object used to locate and instantiate targets
    /// </summary>
    public class TargetCatalog
    {
        private ITargetCatalog _targetCatalog { get; set; }
        
        internal TargetCatalog(ITargetCatalog tc)
        {
            _targetCatalog = tc;
        }
        
        /// <summary>
        /// Search function used to locate possible targets. If multiple filters are given, only the intersection is returned
        /// </summary>
        /// <param name="nameFilter">Regex expression used to filter on target name</param>
        /// <param name="localizedNameFilter">Regex expression used to filter on target display name</param>
        /// <param name="inputGeometryTypeFilter">List of possible input types to filter on</param>
        /// <param name="outputGeometryTypeFilter">List of possible output types to filter on</param>
        /// <param name="targetFilename">Filters on filename of dll</param>
        /// <param name="targetVersion">Filters on target version</param>
        /// <returns>List of descriptors matching given filters</returns>
        public IEnumerable<ITargetDescriptor> GetTargetDescriptors(
            string nameFilter = null, string localizedNameFilter = null,
            Type[] inputGeometryTypeFilter = null, Type[] outputGeometryTypeFilter = null,
            string targetFilename = null, int[] targetVersion = null)
        {
            try
            {
                // Filter types with no internal counterpart become null entries, which are passed
                // on to the catalog as they are.
                var inputs = inputGeometryTypeFilter != null ? inputGeometryTypeFilter.Select(x => x.InputGeometryApiToInternal()).ToArray() : null;
                var outputs = outputGeometryTypeFilter != null ? outputGeometryTypeFilter.Select(x => x.OutputGeometryApiToInternal()).ToArray() : null;
                // The result is lazily wrapped, so errors raised while the caller enumerates are
                // not converted by this catch.
                return _targetCatalog.FindDescriptors(nameFilter, localizedNameFilter, inputs, outputs, targetFilename, targetVersion).Select(x => new TargetDescriptorAdapter(x));
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }

        /// <summary>
        /// Load all targets in given dll (path required)
        /// </summary>
        /// <param name="assemblyFilename">Full filename and path of dll</param>
        /// <param name="numDuplicates">Duplicate targets refused and counted here</param>
        /// <returns>Count of new targets added to target list</returns>
        public int LoadTargetsInAssembly(string assemblyFilename, out int numDuplicates)
        {
            try
            {
                // The out value is set only by a call that returns; if it throws, the caller gets
                // the converted exception instead.
                return _targetCatalog.LoadTargetsInAssembly(assemblyFilename, out numDuplicates);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }
        /// <summary>
        /// Load all targets in given .net assembly
        /// </summary>
        /// <param name="asm">Managed assembly</param>
        /// <param name="numDuplicates">Duplicate targets refused and counted here</param>
        /// <returns>Count of new targets added to target list</returns>
        public int LoadTargetsInAssembly(Assembly asm, out int numDuplicates)
        {
            try
            {
                return _targetCatalog.LoadTargetsInAssembly(asm, out numDuplicates);
            }
            catch (Exception ex)
            {
                throw LRErrorSupport.ToAPIException(ex);
            }
        }
    }
    
    /// <summary>
    /// Output geometry plus status event
    /// </summary>
    public class LRTargetOutputEventArgs : LREventArgs
    {
        /// <summary>
        /// Index of corresponding input geometry
        /// </summary>
        public int InputIndex { get; private set; }
        /// <summary>
        /// Output geometry
        /// </summary>
        public IOutputGeometry Geometry { get; private set; }

        //hide no-arg constructor
        private LRTargetOutputEventArgs()
            :base(0,true, LRError.None) { }
        internal LRTargetOutputEventArgs(AlbeNex.LR.Controller.DiscoverableTargets.TargetOutputGeometry from)
            : base(0, true, from.Error.ToAPI(), from.ErrorString)
        {
            InputIndex = from.InputIndex;
            // Converting the geometry throws if the internal output type has no API mapping.
            Geometry = from.ToApi();
        }
    }
}
