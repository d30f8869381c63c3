using System.Collections.Generic;

namespace AlbeNex.LR.UI10.Video
{
    // encapsulates a messages from the app to the laser tracker and vice-versa
    internal class G4VideoTxn
    {
        /// <summary>
        /// The list is never null. Json.NET fills a get-only collection in place when deserialising
        /// a reply.
        /// </summary>
        public List<G4VideoCommand> Commands { get; } = new List<G4VideoCommand> ();

        public G4VideoTxn()
        {}

        public G4VideoTxn( G4VideoCommand cmd )
        {
            Commands.Add( cmd );
        }

        /// <summary>
        /// cmds must not be null. Order is kept, so reply commands line up with the request order.
        /// </summary>
        public G4VideoTxn( IEnumerable<G4VideoCommand> cmds )
        {
            foreach ( G4VideoCommand cmd in cmds )
            {
                Commands.Add( cmd );
            }
        }
    }
}
