// Stand-in for the vtExtender skinning library, an outside component that no package registry
// serves. Written from its callers in the tray program: it keeps the colours, blends and styles
// that the program sets and paints each strip handed to Add from them, through a
// ToolStripProfessionalRenderer. Tool-tip, tool strip and status strip values are kept only.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace vtExtender
{
    public enum MenuType { Vista, Flat, Custom }

    public enum ToolStripType { VerticalGradient, Image }

    public enum ButtonHoverType { Raised }

    public class vtExtender
    {
        private ToolStripType toolStripStyle;
        private ButtonHoverType buttonHoverStyle;
        private Color gradientBegin;
        private Color gradientEnd;
        private Blend gradientBlend;

        public int ToolTipDelayTime { get; set; }
        public int ToolTipVisibleTime { get; set; }
        public bool ToolTipUseIcon { get; set; }
        public MenuType MenuStyle { get; set; }
        public Blend ToolStripGradientBlend { get; set; }
        public Blend StatusStripGradientBlend { get; set; }
        public Blend MenuStripGradientBlend { get; set; }
        public Color ButtonGradientBegin { get; set; }
        public Color ButtonGradientEnd { get; set; }
        public Color ButtonBorderColor { get; set; }
        public Color ButtonForeColor { get; set; }
        public Color ButtonFocusedForeColor { get; set; }
        public Color DropArrowColor { get; set; }
        public Color SeperatorInnerColor { get; set; }
        public Color SeperatorOuterColor { get; set; }
        public Color MenuStripBorderColor { get; set; }
        public Color ToolStripBorderColor { get; set; }
        public Color StatusStripBorderColor { get; set; }
        public Color MenuBackGroundColor { get; set; }
        public Color MenuForeColor { get; set; }
        public Color MenuFocusedForeColor { get; set; }
        public Color MenuImageMarginGradientBegin { get; set; }
        public Color MenuImageMarginGradientEnd { get; set; }
        public Color MenuItemForeColor { get; set; }
        public Color MenuItemFocusedForeColor { get; set; }
        public Color ToolTipGradientBegin { get; set; }
        public Color ToolTipGradientEnd { get; set; }
        public Color ToolTipForeColor { get; set; }

        /// <summary>
        /// The strip and its submenus are painted from this extender's values as they are when
        /// they paint.
        /// </summary>
        public void Add(ToolStrip strip)
        {
            strip.Renderer = new Renderer(this);
            foreach (ToolStripItem item in strip.Items)
            {
                ToolStripDropDownItem dropDownItem = item as ToolStripDropDownItem;
                if (dropDownItem != null && dropDownItem.HasDropDownItems)
                    Add(dropDownItem.DropDown);
            }
        }

        public void SetGlobalStyles(ToolStripType toolStripStyle, MenuType menuStyle, ButtonHoverType hoverStyle, Color gradientBegin, Color gradientEnd, Blend blend)
        {
            this.toolStripStyle = toolStripStyle;
            MenuStyle = menuStyle;
            buttonHoverStyle = hoverStyle;
            this.gradientBegin = gradientBegin;
            this.gradientEnd = gradientEnd;
            gradientBlend = blend;
        }

        private class Renderer : ToolStripProfessionalRenderer
        {
            private readonly vtExtender owner;

            public Renderer(vtExtender owner)
            {
                this.owner = owner;
            }

            private static void FillGradient(Graphics g, Rectangle bounds, Color begin, Color end, float angle, Blend blend)
            {
                if (bounds.Width <= 0 || bounds.Height <= 0)
                    return;
                using (LinearGradientBrush brush = new LinearGradientBrush(bounds, begin, end, angle))
                {
                    if (blend != null)
                        brush.Blend = blend;
                    g.FillRectangle(brush, bounds);
                }
            }

            protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
            {
                Rectangle bounds = new Rectangle(Point.Empty, e.ToolStrip.Size);
                if (owner.MenuStyle == MenuType.Custom)
                {
                    using (SolidBrush brush = new SolidBrush(owner.MenuBackGroundColor))
                        e.Graphics.FillRectangle(brush, bounds);
                }
                else
                    FillGradient(e.Graphics, bounds, owner.gradientBegin, owner.gradientEnd, 90F, owner.gradientBlend);
            }

            protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
            {
                FillGradient(e.Graphics, e.AffectedBounds, owner.MenuImageMarginGradientBegin, owner.MenuImageMarginGradientEnd, 0F, null);
            }

            protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
            {
                if (!e.Item.Selected || !e.Item.Enabled)
                    return;
                Rectangle bounds = new Rectangle(2, 0, e.Item.Width - 4, e.Item.Height - 1);
                FillGradient(e.Graphics, bounds, owner.ButtonGradientBegin, owner.ButtonGradientEnd, 90F, null);
                using (Pen pen = new Pen(owner.ButtonBorderColor))
                    e.Graphics.DrawRectangle(pen, bounds);
            }

            protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
            {
                e.TextColor = e.Item.Selected ? owner.MenuItemFocusedForeColor : owner.MenuItemForeColor;
                base.OnRenderItemText(e);
            }

            protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
            {
                int y = e.Item.Height / 2;
                using (Pen outer = new Pen(owner.SeperatorOuterColor))
                    e.Graphics.DrawLine(outer, 30, y, e.Item.Width - 2, y);
                using (Pen inner = new Pen(owner.SeperatorInnerColor))
                    e.Graphics.DrawLine(inner, 30, y + 1, e.Item.Width - 2, y + 1);
            }

            protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
            {
                e.ArrowColor = owner.DropArrowColor;
                base.OnRenderArrow(e);
            }

            protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
            {
                using (Pen pen = new Pen(owner.MenuStripBorderColor))
                    e.Graphics.DrawRectangle(pen, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
            }
        }
    }
}
