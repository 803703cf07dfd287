using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PenInputPanelLib;
using System.Collections.ObjectModel;
using System.Windows.Interop;

namespace InkInput
{
    /// <summary>
    /// The InkInputPanel is a wrapper around the PenInputPanelLib
    /// TextInputPanelClass, used through COM interop.
    /// 
    /// Only one panel is possible since there's only one input panel created.
    /// </summary>
    public class InkInputPanel
    {
        /// <summary>
        /// One COM panel shared by every InkInputPanel instance, so Show, Hide and SetPosition on
        /// any instance or association act on the same on-screen panel.
        /// </summary>
        protected static readonly PenInputPanelLib.TextInputPanelClass textInput = new PenInputPanelLib.TextInputPanelClass();
        /// <summary>
        /// Static, so every instance reads and adds to the same list. The indexers,
        /// TextBoxAssociations and the duplicate check in AddAttachedTextBox all span every
        /// instance.
        /// </summary>
        protected static readonly List<InkPanelAssociation> _attachedTextBoxs = new List<InkPanelAssociation>();

        /// <summary>
        /// Retrieves one of the TextBox Associations by index.
        /// Takes the index of the association to represent in the return
        /// This is the preferred method of retrieval. The other method
        /// has a slowdown as it goes through all the association to find the
        /// matching one...see this[TextBox tb]
        /// </summary>
        /// <param name="index">Index of the association to return</param>
        public InkPanelAssociation this[int index]
        {
            get
            {
                return _attachedTextBoxs[index];
            }
        }

        /// <summary>
        /// Retrieves one of the TextBoxAssociations by TextBox.
        /// Returns the TextBox association that contains the supplied
        /// TextBox control in its TextBox Attribute. 
        /// 
        /// This is a slower method of retrieval than this[int index]
        /// </summary>
        /// <param name="tb"></param>
        public InkPanelAssociation this[TextBox tb]
        {
            get
            {
                // Linear scan by reference equality. It returns null when the box is not
                // registered, which AddAttachedTextBox relies on.
                return _attachedTextBoxs.Find(val => val.AttachedTextBox == tb);
            }
        }

        /// <summary>
        /// Returns Readonly collection of InkPanelAssociations that 
        /// allows for the list to be retrieved for iteration, but does not
        /// allow for the list to be mutated.
        /// </summary>
        public ReadOnlyCollection<InkPanelAssociation> TextBoxAssociations
        {
            get
            {
                // A read-only view over the live list, not a copy, so later adds and removes show
                // through it.
                return new ReadOnlyCollection<InkPanelAssociation>(_attachedTextBoxs);
            }
        }

        /// <summary>
        /// Creates basic InkInputPanel not attached to any textBox controls.
        /// </summary>
        public InkInputPanel()
        {
        }

        /// <summary>
        /// Creates an InkInputPanel with the default options:
        /// 1. Automatically show the panel when the textbox gets focus
        /// </summary>
        /// <param name="tb">Attached textbox control to the panel</param>
        public InkInputPanel(TextBox tb) : this(tb, true) { }


        /// <summary>
        /// Creates an InkInputPanel with the specified options
        /// </summary>
        /// <param name="tb">Attached textbox control to the panel</param>
        /// <param name="autoShow">Show the panel automatically when the textbox control gets focus</param>
        public InkInputPanel(TextBox tb, bool autoShow)
            : this()
        {
            AddAttachedTextBox(tb, autoShow);
        }

        /// <summary>
        /// This method actually attaches the textbox to the windows PenInputPanel
        /// so that it knows to show itself on that specific control
        /// </summary>
        /// <param name="tb">TextBox control to attach to the windows PenInputPanel</param>
        internal void AttachTextBox(TextBox tb)
        {
            // FromVisual yields null while the text box is not yet in a presented window. The
            // handle is then left as it was, though AddAttachedTextBox still records the
            // association.
            HwndSource hwndSource = (HwndSource) HwndSource.FromVisual(tb);
            if (hwndSource != null)
            {
                //if on 32bit platform, set the AttachedEditWindow property to the
                //Int32 of the window handle
                if (IntPtr.Size == 4)
                {
                    // A 4-byte IntPtr means a 32-bit process, so the handle fits in Int32. The
                    // 64-bit branch needs the Int64 property instead.
                    textInput.AttachedEditWindow32 = hwndSource.Handle.ToInt32();
                }
                else
                {
                    //if on 64bit platform, set the AttachedEditWindow64 property
                    //to the Int64 of the window handle
                    textInput.AttachedEditWindow64 = hwndSource.Handle.ToInt64();
                }
            }
        }

        /// <summary>
        /// This method uses the static textInput to call the SetInPlaceVisibility method
        /// to 1 which shows the panel.
        /// </summary>
        /// <param name="tb"></param>
        internal void Show(TextBox tb)
        {
            if (textInput != null)
            {
                // 1 makes the in-place panel visible.
                textInput.SetInPlaceVisibility(1);
            }
        }
        /// <summary>
        /// This method hides the panel regardless of if its shown or not.
        /// </summary>
        /// <param name="tb"></param>
        internal void Hide(TextBox tb)
        {
            if (textInput != null)
            {
                // 0 hides the panel, whichever text box it was shown for.
                textInput.SetInPlaceVisibility(0);
            }
        }

        /// <summary>
        /// Sets the position of the pen panel upon being shown.
        /// NOTE: There is no way that the panel can guarantee that it will be
        /// displayed in exactly the same position every time, or that 
        /// assigning a position won't need to be relative to previos edits...
        /// Thus it's individually set for each control and a method is provided
        /// that should hopefully show the user the best edit panel location certain
        /// ways that it would be seen on screen.
        /// 
        /// The first call to Setposition will have the panel positioned where you told it to go...the 
        /// second call will have it anchor itself relative to the height at whatever position you sent it. 
        /// If your first call is to the top of a page, it wont move up after it changes height - it'll just grow down 
        /// and past the bottom of the page. Same effect when you reposition it momentarily after.
        /// </summary>
        /// <param name="tb">TextBox to position the pen panel</param>
        /// <param name="x">Pixel X coordinate of where to spawn the Panel</param>
        /// <param name="y">Pixel Y coordinate of where to spawn the Panel</param>
        internal void SetPosition(TextBox tb, int x, int y)
        {
            SetPosition(tb, x, y, CorrectionPosition.CorrectionPosition_Auto);
        }

        internal void SetPosition(TextBox tb, int x, int y, CorrectionPosition panelPosition)
        {
            if (textInput != null)
            {
                textInput.SetInPlacePosition(x, y, panelPosition);
            }
        }

        /// <summary>
        /// This method allows control to add multiple TextBox controls
        /// without having to deal only with the single AttachedTextBox controls
        /// of the same textInput object.
        /// Basically this manages the attachment to the single windows PenPanel
        /// that way multiple TextBoxes can be attached to the same object by
        /// switching what control the PenPanel is attached to at any given time.
        /// </summary>
        /// <param name="tb">TextBox control to add as a "Possible" panel object</param>
        public void AddAttachedTextBox(TextBox tb, bool autoShow)
        {
            // A box already registered is ignored, so a second call with a different autoShow
            // leaves the first setting in place.
            if (this[tb] == null)
            {
                InkPanelAssociation tbAssociation = new InkPanelAssociation(this);
                // Must be set before AutoShow, because the AutoShow setter returns early while
                // AttachedTextBox is null, leaving no focus handlers and AutoShow false.
                tbAssociation.AttachedTextBox = tb;
                tbAssociation.AutoShow = autoShow;
                // Attaches the hosting window's handle, not a handle for the text box itself. Each
                // call replaces the previous attachment, so the most recently added box's window
                // is the one attached.
                AttachTextBox(tb);
                _attachedTextBoxs.Add(tbAssociation);
                // The static list would otherwise keep a closed window's text boxes forever, so
                // the association is removed when the box's window closes.
                Window window = Window.GetWindow(tb);
                if (window != null)
                {
                    window.Closed += delegate { RemoveAttachedTextBox(tb); };
                }
            }
        }

        /// <summary>
        /// This method removes the supplied TextBox control from the
        /// TextBoxAssociations list.
        /// 
        /// NOTE: This method looks up the association by the exact TextBox
        /// reference and removes it with _attachedTextBoxs.Remove(). If you do not
        /// supply the exact match of the control no association will be found
        /// as they all contain different references
        /// </summary>
        /// <param name="tb">TextBox to remove from the collection</param>
        public void RemoveAttachedTextBox(TextBox tb)
        {
            InkPanelAssociation tbAssociation = this[tb];
            if (tbAssociation != null)
            {
                _attachedTextBoxs.Remove(tbAssociation);
            }
        }
    }

    /// <summary>
    /// Links one TextBox to the shared InkInputPanel and, when AutoShow is true, shows the panel on
    /// focus and hides it on focus loss.
    /// </summary>
    public class InkPanelAssociation
    {
        public TextBox AttachedTextBox { get; set; }
        protected InkInputPanel _inkInputPanel;
        protected bool _autoShow;

        public bool AutoShow
        {
            get { return _autoShow; }
            set
            {
                // Setting AutoShow before AttachedTextBox exists has no effect and the stored
                // value stays unchanged.
                if (AttachedTextBox == null)
                    return;

                if (value)
                {
                    // Handlers are added only on a false-to-true change, so setting true twice
                    // does not subscribe twice and show the panel twice per focus.
                    if (!_autoShow)
                    {
                        AttachedTextBox.GotFocus += new RoutedEventHandler(tb_GotFocus);
                        AttachedTextBox.LostFocus += new RoutedEventHandler(tb_LostFocus);
                    }
                }

                if (!value)
                {
                    if (_autoShow)
                    {
                        // A fresh delegate removes the earlier one because delegates with the same
                        // target and method compare equal.
                        AttachedTextBox.GotFocus -= new RoutedEventHandler(tb_GotFocus);
                        AttachedTextBox.LostFocus -= new RoutedEventHandler(tb_LostFocus);
                    }
                }

                _autoShow = value;
            }
        }

        public InkPanelAssociation(InkInputPanel panel)
        {
            _inkInputPanel = panel;
        }
        /// <summary>
        /// This method calls the InkInputPanels Show method
        /// because the InkPanelAssociations _inkInputPanel is only
        /// a reference.
        /// </summary>
        public void Show()
        {
            _inkInputPanel.Show(AttachedTextBox);
        }

        public void Hide()
        {
            _inkInputPanel.Hide(AttachedTextBox);
        }

        public void SetPosition(TextBox tb, int x, int y)
        {
            _inkInputPanel.SetPosition(AttachedTextBox, x, y);
        }

        public void SetPosition(TextBox tb, int x, int y, CorrectionPosition panelPosition)
        {
            _inkInputPanel.SetPosition(AttachedTextBox, x, y, panelPosition);
        }
        #region Event Handling

        protected void tb_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only subscribed while AutoShow is true. The panel is hidden before the thread pauses
            // for 300 ms.
            Hide();
            System.Threading.Thread.Sleep(300);
        }

        /// <summary>
        /// Only subscribed while AutoShow is true.
        /// </summary>
        protected void tb_GotFocus(object sender, RoutedEventArgs e)
        {
            Show();
        }
        #endregion
    }
}
