/*
 * Shows a tooltip with a palette item's name and component description while the mouse hovers over
 * a palette group view. The view in use is kept in currentGroupView: InitializeCurrentView sets it
 * from the first group bar item, and the GroupBarItemSelected handler updates it when the user
 * picks another item. cgv_MouseMove compares that view's highlighted index with hItem, so the
 * tooltip is rebuilt only when the highlight moves to a different item. The description comes from
 * building the component named by the symbol's first label through ComponentFactory.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Diagram.Controls;
using Syncfusion.Windows.Forms.Tools;

namespace CalteZa.Jaltetro
{
    public class JaltetroPaletteGroupBar : PaletteGroupBar
    {
        #region Fields
        private GroupView currentGroupView;
        private ToolTip toolTip;
        /// <summary>
        /// Index of the item whose tooltip was last shown; -1 means none, so the first highlighted
        /// item always counts as a change.
        /// </summary>
        private int hItem;
        #endregion
        #region Constructors
        public JaltetroPaletteGroupBar()
        {
            InitializeComponent();

            this.currentGroupView = new GroupView();
            toolTip = new ToolTip();
            hItem = -1;
        }

        #endregion
        #region InitializeComponent

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JaltetroPaletteGroupBar));
            this.currentGroupView = new GroupView();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // ilNavPaneItems
            // 
            this.ilNavPaneItems.ImageStream =
                ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilNavPaneItems.ImageStream")));
            this.ilNavPaneItems.Images.SetKeyName(0, "");
            this.ilNavPaneItems.Images.SetKeyName(1, "");
            // 
            // currentGroupView
            // 
            this.currentGroupView.LargeImageList = null;
            this.currentGroupView.Location = new System.Drawing.Point(0, 0);
            this.currentGroupView.Name = "currentGroupView";
            this.currentGroupView.Size = new System.Drawing.Size(0, 0);
            this.currentGroupView.SmallImageList = null;
            this.currentGroupView.TabIndex = 0;
            this.GroupBarItemSelected +=
                new System.EventHandler(this.JaltetroPaletteGroupBar_GroupBarItemSelected);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        #region Public Methods

        public void InitializeCurrentView()
        {
            // If the client is not a PaletteGroupView, the cast gives null. Call this before mouse
            // moves reach cgv_MouseMove if no selection event has fired yet.
            currentGroupView 
                = this.GroupBarItems[0].Client as PaletteGroupView;
        }
        #endregion
        #region Event Handlers

        private void JaltetroPaletteGroupBar_GroupBarItemSelected(object sender, EventArgs e)
        {
            currentGroupView =
                this.GroupBarItems[this.SelectedItem].Client as PaletteGroupView;
        }
        /// <summary>
        /// MouseMove event handler for Current group view
        /// </summary>
        public void cgv_MouseMove(object sender, MouseEventArgs evtArgs)
        {
            // No item is highlighted, so hItem is reset. Moving back onto the same item then
            // counts as a change and shows its tooltip again.
            if (currentGroupView.HighlightedItem == -1)
            {
                hItem = -1;
                toolTip.Hide(currentGroupView);
                toolTip.Dispose();
            }
            else if (currentGroupView.HighlightedItem != hItem)
            {
                // A fresh ToolTip is needed because the branch above may have disposed the
                // previous one.
                toolTip = new ToolTip();
                hItem = currentGroupView.HighlightedItem;

                string description = string.Empty;

                SymbolModel symbolModel
                    = currentGroupView.GroupViewItems[hItem].Tag as SymbolModel;
                // An item whose Tag is not a SymbolModel gets no title and an empty description.
                if (symbolModel != null)
                {
                    ComponentFactory factory
                        = new ComponentFactory(Jaltetro.componentCacheDir);
                    factory.Build(((TextBase)symbolModel.Labels[0]).Name);
                    Component component = factory.Component;

                    //title and description.
                    toolTip.ToolTipTitle
                        = ((TextBase)symbolModel.Labels[0]).Name;
                    description = component.ComponentDescription;
                }

                // Wait 1.5 seconds before the tooltip appears.
                toolTip.InitialDelay = 1500;
                toolTip.Show(description, currentGroupView);
            }
        }
        #endregion
    }
}
