/*
 * Arranges a container's child controls in rows of equal cells, starting each row at the
 * horizontal midpoint and alternating placements right and left of it until either side runs out
 * of room. Each cell takes the largest child width and height, margins included. Once another row
 * would not fit the display height, later children are hidden.
 */
using System.Windows.Forms.Layout;
using System.Drawing;
using System.Windows.Forms;

namespace Gauges.TelltalePanel
{
    public class CenterLayout : LayoutEngine
    {
        public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
        {
            Control parent = container as Control;
            Rectangle displayRectangle = parent.DisplayRectangle;
            int width = displayRectangle.Width;
            // Odd-numbered items start at the parent's horizontal midpoint and move right.
            int topRow = parent.Width >> 1;

            int controlWidth = 0;
            int controlHeight = 0;
            int height, width1;
            foreach (Control c in parent.Controls)
            {
                height = c.Height + c.Margin.Top + c.Margin.Bottom;
                width1 = c.Width + c.Margin.Left + c.Margin.Right;

                if (height > controlHeight)
                    controlHeight = height;

                if (width1 > controlWidth)
                    controlWidth = width1;
            }

            // When half the width cannot hold one cell, rows start at x=0 and each row holds a
            // single item.
            if (topRow < controlWidth)
                topRow = 0;

            // Even-numbered items start one cell left of center and move further left.
            int bottomRow = topRow- controlWidth;

            int _top = topRow;

            int _nextTopFlowItem = 0;
            bool reachedLeft = false;
            bool reachedRight = false;
            bool rowVisible = true;
            int count = 1;

            foreach (Control c in parent.Controls)
            {
                c.Visible = rowVisible;
                if (c.Visible)
                {
                    Point rowPoint;

                    // With width 200 and cell 40, items land at x=100, 60, 140 and 20; the fourth
                    // drives bottomRow to -20, so the fifth starts a new row at 100.
                    if (count%2 == 0)
                    {
                        rowPoint = new Point(bottomRow, _nextTopFlowItem);
                        bottomRow-=controlWidth;

                        if (bottomRow < 0)
                            reachedLeft = true;
                    }
                    else
                    {
                        rowPoint = new Point(_top, _nextTopFlowItem);
                        _top += controlWidth;
                        if (_top > width)
                            reachedRight = true;
                    }

                    Padding pad = c.Margin;
                    rowPoint.Offset(pad.Left, c.Margin.Top);
                    c.Location = rowPoint;

                    if (reachedLeft || reachedRight||topRow<controlWidth)
                    {
                        _nextTopFlowItem += controlHeight;
                        bottomRow = topRow - controlWidth;
                        _top = topRow;
                        reachedLeft = false;
                        reachedRight = false;

                        // The control just placed stays visible; only the ones after it are
                        // hidden.
                        if ((_nextTopFlowItem + controlHeight)>displayRectangle.Height)
                        {
                             rowVisible=false;
                        }
                    }

                    // Adding 2 keeps count odd in the narrow case, so every item takes the
                    // right-hand branch at x=0.
                    if(topRow < controlWidth)
                        count+=2;
                    else
                        count++;
                }
            }

            // False tells WinForms that the container's parent need not run its layout again.
            return false;
        }
    }
}
