using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace AlbeNex.LR.UI10.Video
{
    internal partial class G4VideoCommand
    {
        /// <summary>
        /// A reply list of strings: a JSON array (as parsed from the wire) or any list of values,
        /// each turned into its text.
        /// </summary>
        static string[] ParseStringArray( object value )
        {
            JArray ja = value as JArray;
            if ( ja != null )
                return ja.ToObject<string[]>();
            var list = new List<string>();
            IEnumerable items = value as IEnumerable;
            if ( items != null && !( value is string ) )
            {
                foreach ( object o in items )
                    list.Add( o == null ? null : o.ToString() );
            }
            else if ( value != null )
            {
                list.Add( value.ToString() );
            }
            return list.ToArray();
        }
    }
}
