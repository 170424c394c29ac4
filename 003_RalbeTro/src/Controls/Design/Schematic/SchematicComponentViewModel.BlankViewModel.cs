/*
 * Two schematic placeholders that override CantBeCalculated and CantBeCalculatedNames with plain
 * auto-properties, so each keeps whatever is set, starting at false and null.
 */
using ObvoMex;
using System.Windows.Media.Effects;
using System.Collections.Generic;

namespace RalbeTro.Controls.Design.Schematic
{
    public class BlankViewModel : SchematicComponentViewModel
    {
        public override bool CantBeCalculated
        {
            get;
            set;
        }
        public override List<string> CantBeCalculatedNames
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Same overrides as BlankViewModel, with no further behavior.
    /// </summary>
    public class ZeroSpaceViewModel : SchematicComponentViewModel
    {
        public override List<string> CantBeCalculatedNames
        {
            get;
            set;
        }

        public override bool CantBeCalculated
        {
            get;
            set;
        }
    }
}
