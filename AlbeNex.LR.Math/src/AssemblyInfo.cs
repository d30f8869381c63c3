using System;
using System.Reflection;
using System.Runtime.CompilerServices;

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
#if (SERIALIZE_SNAP)
[assembly: AssemblyTitle("AlbeNex.LR.Math for SerializeSnap")]
#else
[assembly: AssemblyTitle("AlbeNex.LR.Math")]
#endif
[assembly: AssemblyProduct("AlbeNex.LR.Math")]

[assembly: AssemblyDescription("AlbeNex.LR.Math includes classes that perform math operations in the Laser Radar system.")]
[assembly: AssemblyCulture("")]

//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version 
//      Build Number
//      Revision
//

[assembly: AssemblyVersion("10.5.8.6511")]
