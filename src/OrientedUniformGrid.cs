/*
 * A UniformGrid that fills its cells row by row (Horizontal) or column by column (Vertical, the
 * default). Measure works out the row and column counts into m_rows and m_columns, and Arrange
 * reads them to size equal cells, so Arrange relies on a prior Measure pass. Children are placed
 * in order. Collapsed children are still arranged but do not advance to the next cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace caltevia.Common.WPF.Controls.Dev
{
    public class OrientedUniformGrid : UniformGrid
    {
        /// <summary>
        /// Effective counts filled by CalculateColumnsAndRows, at least 1 after it runs, so the
        /// divisions in ArrangeOverride have non-zero divisors.
        /// </summary>
        private int m_rows;
        private int m_columns;

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(OrientedUniformGrid),
            new FrameworkPropertyMetadata(Orientation.Vertical, FrameworkPropertyMetadataOptions.AffectsMeasure),
            IsValidOrientation);

        static OrientedUniformGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OrientedUniformGrid), new FrameworkPropertyMetadata(typeof(OrientedUniformGrid)));
        }

        internal static bool IsValidOrientation(object value)
        {
            var orientation = (Orientation)value;
            return orientation == Orientation.Horizontal || orientation == Orientation.Vertical;
        }

        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Every cell has the same size; for example 300 x 200 with 3 columns and 2 rows gives
            // 100 x 100 cells.
            var rect = new Rect(0, 0, arrangeSize.Width / m_columns, arrangeSize.Height / m_rows);
            switch (Orientation)
            {
                case Orientation.Horizontal:
                    {
                        var offset = rect.Width;
                        // Comparing against width minus one also wraps a cursor that lands a
                        // fraction short of the edge. With width 300 and 100-wide cells, the third
                        // step reaches X 300 and wraps.
                        var wrapAt = arrangeSize.Width - 1;
                        // Only Horizontal honours FirstColumn, leaving that many empty cells
                        // before the first child.
                        rect.X += rect.Width * FirstColumn;

                        foreach (UIElement element in InternalChildren)
                        {
                            element.Arrange(rect);
                            if (element.Visibility != Visibility.Collapsed)
                            {
                                rect.X += offset;
                                if (rect.X >= wrapAt)
                                {
                                    rect.Y += rect.Height;
                                    rect.X = 0.0;
                                }
                            }
                        }
                        break;
                    }

                case Orientation.Vertical:
                    {
                        var offsetVertical = rect.Height;
                        // Vertical starts at the top-left cell and wraps to the next column once
                        // the cursor reaches the bottom edge.
                        var wrapAtVertical = arrangeSize.Height - 1;

                        foreach (UIElement element in InternalChildren)
                        {
                            element.Arrange(rect);
                            if (element.Visibility != Visibility.Collapsed)
                            {
                                rect.Y += offsetVertical;
                                if (rect.Y >= wrapAtVertical)
                                {
                                    rect.X += rect.Width;
                                    rect.Y = 0.0;
                                }
                            }
                        }
                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }

            return arrangeSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            CalculateColumnsAndRows();
            return base.MeasureOverride(constraint);
        }

        private void CalculateColumnsAndRows()
        {
            m_columns = Columns;
            m_rows = Rows;

            // Writes the FirstColumn property back to 0 when it would start past the last column.
            if (FirstColumn >= m_columns)
            {
                FirstColumn = 0;
            }

            if (m_rows == 0 || m_columns == 0)
            {
                var visibleChildren = 0;
                for (int i = 0, count = InternalChildren.Count; i < count; i++)
                {
                    if (InternalChildren[i].Visibility != Visibility.Collapsed)
                    {
                        visibleChildren++;
                    }
                }

                // Counting an empty panel as one child keeps both derived counts at least 1.
                if (visibleChildren == 0)
                {
                    visibleChildren = 1;
                }

                if (m_rows == 0)
                {
                    if (m_columns > 0)
                    {
                        // Ceiling of (children + FirstColumn) / columns; for example 7 children, 3
                        // columns and FirstColumn 1 give 10 / 3 = 3 rows.
                        m_rows = (visibleChildren + FirstColumn + m_columns - 1) / m_columns;
                    }
                    else
                    {
                        // With neither count set, the grid is square: 7 visible children give Sqrt
                        // 2, rounded up to 3, so the grid is 3 x 3.
                        m_rows = (int)Math.Sqrt(visibleChildren);
                        if (m_rows * m_rows < visibleChildren)
                        {
                            m_rows++;
                        }

                        m_columns = m_rows;
                    }
                }
                else if (m_columns == 0)
                {
                    // Ceiling of children / rows; for example 5 children over 2 rows give 3
                    // columns. FirstColumn is not counted here.
                    m_columns = (visibleChildren + m_rows - 1) / m_rows;
                }
            }
        }
    }
}
