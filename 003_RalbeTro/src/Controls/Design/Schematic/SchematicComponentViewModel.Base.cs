using System.Collections.Generic;
using BelviNia.Model;
using JalleTro;

namespace RalbeTro.Controls.Design.Schematic
{
    /// <summary>
    /// One box of the schematic: up to four text lines, the arrows on each side with the bus they
    /// touch, a count when several components share the box, and whether what it shows can be
    /// calculated. A click on the box sends CommandParameter to the design page.
    /// </summary>
    public abstract class SchematicComponentViewModel : ViewModelBase
    {
        private string _line0;
        private string _line0ToolTip;
        private string _line1;
        private string _line2;
        private string _line3;
        private string _count;
        private bool _consolidated;
        private bool _leftIn;
        private bool _leftOut;
        private bool _leftBi;
        private Bus _leftBus;
        private bool _rightIn;
        private bool _rightOut;
        private bool _rightBi;
        private Bus _rightBus;
        private bool _upIn;
        private bool _upOut;
        private bool _upOutLong;
        private Bus _upBus;
        private bool _downIn;
        private bool _downOut;
        private bool _downBi;
        private Bus _downBus;

        /// <summary>
        /// The page a click on the box opens; null for boxes that open nothing (blank cells).
        /// </summary>
        public virtual DesignSelection CommandParameter => null;

        /// <summary>
        /// True when a component of the box has errors that keep the model from being calculated.
        /// </summary>
        public abstract bool CantBeCalculated { get; set; }

        /// <summary>
        /// Names of the components of the box that can't be calculated.
        /// </summary>
        public abstract List<string> CantBeCalculatedNames { get; set; }

        public string Line0 { get { return _line0; } set { Set(ref _line0, value); } }
        public string Line0ToolTip { get { return _line0ToolTip; } set { Set(ref _line0ToolTip, value); } }
        public string Line1 { get { return _line1; } set { Set(ref _line1, value); } }
        public string Line2 { get { return _line2; } set { Set(ref _line2, value); } }
        public string Line3 { get { return _line3; } set { Set(ref _line3, value); } }

        /// <summary>
        /// Number of components the box stands for, as text; null for a box of one.
        /// </summary>
        public string Count { get { return _count; } set { Set(ref _count, value); } }

        /// <summary>
        /// True when the schematic put several components into this one box.
        /// </summary>
        public bool Consolidated { get { return _consolidated; } set { Set(ref _consolidated, value); } }

        public bool LeftIn { get { return _leftIn; } set { Set(ref _leftIn, value); } }
        public bool LeftOut { get { return _leftOut; } set { Set(ref _leftOut, value); } }
        public bool LeftBi { get { return _leftBi; } set { Set(ref _leftBi, value); } }
        public Bus LeftBus { get { return _leftBus; } set { Set(ref _leftBus, value); } }
        public bool RightIn { get { return _rightIn; } set { Set(ref _rightIn, value); } }
        public bool RightOut { get { return _rightOut; } set { Set(ref _rightOut, value); } }
        public bool RightBi { get { return _rightBi; } set { Set(ref _rightBi, value); } }
        public Bus RightBus { get { return _rightBus; } set { Set(ref _rightBus, value); } }
        public bool UpIn { get { return _upIn; } set { Set(ref _upIn, value); } }
        public bool UpOut { get { return _upOut; } set { Set(ref _upOut, value); } }
        public bool UpOutLong { get { return _upOutLong; } set { Set(ref _upOutLong, value); } }
        public Bus UpBus { get { return _upBus; } set { Set(ref _upBus, value); } }
        public bool DownIn { get { return _downIn; } set { Set(ref _downIn, value); } }
        public bool DownOut { get { return _downOut; } set { Set(ref _downOut, value); } }
        public bool DownBi { get { return _downBi; } set { Set(ref _downBi, value); } }
        public Bus DownBus { get { return _downBus; } set { Set(ref _downBus, value); } }

        /// <summary>
        /// True when the model item holds an error that keeps the model from being calculated
        /// (warnings don't count).
        /// </summary>
        protected static bool CheckForErrors(ModelBase item)
        {
            return item != null && item.CantBeCalculated;
        }
    }
}
