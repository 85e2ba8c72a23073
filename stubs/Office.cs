// Stand-in for Office's shared object model (office.dll, Microsoft.Office.Core): the command bars and
// buttons the add-in puts on the host's toolbar. Office itself, the host program, is not here.
using System;
using System.Collections.Generic;
using stdole;

namespace Microsoft.Office.Core
{
    public enum MsoBarPosition
    {
        msoBarTop = 1
    }

    public enum MsoButtonStyle
    {
        msoButtonIconAndCaption = 3
    }

    public enum MsoControlType
    {
        msoControlButton = 1
    }

    public enum MsoTriState
    {
        msoFalse = 0
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    public class CommandBars
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        // As in Office, a bar that is not there throws.
        public CommandBar this[object Index]
        {
            get { return bars.Find(bar => bar.Name == (string)Index) ?? throw new ArgumentException("No command bar " + Index); }
        }

        public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            CommandBar bar = new CommandBar { Name = (string)Name };
            bars.Add(bar);
            return bar;
        }
    }

    public class CommandBar
    {
        public string Name { get; set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; } = new CommandBarControls();
    }

    public class CommandBarControls : List<CommandBarControl>
    {
        // As in Office, a control that is not there throws.
        public CommandBarControl this[object Index]
        {
            get { return Find(control => control.Caption == (string)Index) ?? throw new ArgumentException("No control " + Index); }
        }

        /// <summary>
        /// Type and Before are ignored: this always appends a button, where Office creates the
        /// given control type at the given place.
        /// </summary>
        public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            CommandBarButton button = new CommandBarButton();
            Add(button);
            return button;
        }
    }

    public class CommandBarControl
    {
        public string Caption { get; set; }
        public string TooltipText { get; set; }
        public string Tag { get; set; }
        public bool Enabled { get; set; }
    }

    public class CommandBarButton : CommandBarControl
    {
        public MsoButtonStyle Style { get; set; }
        public int FaceId { get; set; }
        public IPictureDisp Picture { get; set; }
        public IPictureDisp Mask { get; set; }

        public event _CommandBarButtonEvents_ClickEventHandler Click;

        // Clicks the button, as Office does.
        public void Execute()
        {
            bool cancelDefault = false;
            Click?.Invoke(this, ref cancelDefault);
        }
    }
}
