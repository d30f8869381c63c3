using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace AlbeNex.LR.GaugingEngine
{
    /// <summary>
    /// Serialization Bindier to resolve the assembly name, so that we don't reply on a specific
    /// version or strong naming.
    /// </summary>
    class TypeNameSerializationBinder : SerializationBinder
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public TypeNameSerializationBinder()
        {

        }

        /// <summary>
        /// Binds to name.
        /// </summary>
        /// <param name="serializedType">Type of the serialized.</param>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            // Types from this assembly are written without an assembly name, so documents do not
            // depend on this assembly's version or strong name.
            if(serializedType.Assembly == this.GetType().Assembly)
            {
                assemblyName = null;
            }
            else
            {
                assemblyName = serializedType.Assembly.FullName;                
            }

            // Only the short type name is written, without namespace. Reading without an assembly
            // name rebuilds the name from this binder's namespace, so such types must live
            // directly in that namespace.
            typeName = serializedType.Name;
        }

        /// <summary>
        /// Binds to type.
        /// </summary>
        /// <param name="assemblyName">Name of the assembly.</param>
        /// <param name="typeName">Name of the type.</param>
        /// <returns>Type.</returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            if(assemblyName == null || assemblyName.Length == 0)
            {
                // With throwOnError true, an unknown name throws instead of returning null.
                return Type.GetType(this.GetType().Namespace + "." + typeName, true);
            }
            else
            {
                // Only "Name," is matched, so data written with another version of the assembly
                // binds to whatever version is loaded. Only assemblies already loaded in the
                // AppDomain are searched.
                assemblyName = assemblyName.Split(',')[0] + ",";
                int len = assemblyName.Length;
                var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName.Length >= len && a.FullName.Substring(0, len) == assemblyName);
            
                if(asm == null)
                {
                    return null;
                }
                else
                {
                    // Restricting to product namespaces keeps a short name from binding to an
                    // unrelated type of the same name; the first match by name wins.
                    return asm.GetTypes().FirstOrDefault(t => t.Name == typeName && IsProductType(t));
                }
            }            
        }

        /// <summary>
        /// Checks whether a type belongs to the product namespaces that this binder's namespace is part of.
        /// </summary>
        /// <param name="type">Type to check.</param>
        /// <returns>True if the type lives below the product root namespace.</returns>
        private bool IsProductType(Type type)
        {
            string ns = this.GetType().Namespace;
            // The root is the namespace up to and including its last dot. For example, "A.B.C"
            // gives "A.B.", so every namespace below "A.B" qualifies.
            string root = ns.Substring(0, ns.LastIndexOf('.') + 1);
            return type.Namespace != null && type.Namespace.StartsWith(root, StringComparison.Ordinal);
        }
    }
}
