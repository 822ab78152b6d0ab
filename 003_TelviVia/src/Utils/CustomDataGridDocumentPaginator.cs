/*
 * Prints a DataGrid's rows as pages. The constructor takes a copy of the printable columns and the
 * current rows, so later changes to the grid do not show up. Setting PageSize works out how many
 * 20-unit rows fit under the title and the header; PageCount and GetPage both use that number.
 * GetPage builds a fresh Grid for each page, holding the title row, the header row and that page's
 * slice of rows. It wraps the Grid in a padded Border and lays it out at the page size before
 * returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace TelviVia.Utils
{
    /// <summary>
    /// Prints a DataGrid's rows, page by page, under a title and the column headers. Only the
    /// visible bound columns are printed, in their display order, each cell through the column's
    /// own binding so its string format applies.
    /// </summary>
    public class CustomDataGridDocumentPaginator : DocumentPaginator
    {
        /// <summary>
        /// Fixed heights in WPF device-independent units; every header and data row uses exactly
        /// ROW_HEIGHT.
        /// </summary>
        const double ROW_HEIGHT = 20;
        const double TITLE_HEIGHT = 40;

        private readonly List<DataGridBoundColumn> m_columns;
        private readonly List<object> m_rows;
        private readonly string m_title;
        private readonly Thickness m_margin;
        private Size m_pageSize;
        private int m_rowsPerPage;

        public CustomDataGridDocumentPaginator(DataGrid dataGrid, string title, Size pageSize, Thickness margin)
        {
            // Template and other columns without a binding are skipped, and so are hidden or
            // collapsed columns.
            m_columns = dataGrid.Columns.OfType<DataGridBoundColumn>()
                .Where(c => c.Visibility == Visibility.Visible)
                .OrderBy(c => c.DisplayIndex).ToList();
            m_rows = dataGrid.Items.Cast<object>().ToList();
            m_title = title;
            m_margin = margin;
            // This goes through the property setter so that m_rowsPerPage is worked out. It has to
            // come after m_margin is set, because the setter reads the margin.
            PageSize = pageSize;
        }

        public override Size PageSize
        {
            get { return m_pageSize; }
            set
            {
                m_pageSize = value;
                // The title and the header row take the top of every page.
                double rowsHeight = value.Height - m_margin.Top - m_margin.Bottom - TITLE_HEIGHT - ROW_HEIGHT;
                // When the margins leave no room, the count would be zero or negative, so at least
                // one row per page is kept.
                m_rowsPerPage = Math.Max(1, (int)(rowsHeight / ROW_HEIGHT));
            }
        }

        public override bool IsPageCountValid
        {
            get { return true; }
        }

        public override int PageCount
        {
            // This is a ceiling division: 85 rows at 42 per page gives (85 + 41) / 42 = 3 pages.
            // With no rows at all, one page is still printed, holding just the title and the
            // header.
            get { return Math.Max(1, (m_rows.Count + m_rowsPerPage - 1) / m_rowsPerPage); }
        }

        public override IDocumentPaginatorSource Source
        {
            get { return null; }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            // Each printed column gets one equal-share star column, whatever its width on screen.
            var table = new Grid();
            foreach (var column in m_columns)
            {
                table.ColumnDefinitions.Add(new ColumnDefinition());
            }

            table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(TITLE_HEIGHT) });
            var title = new TextBlock { Text = m_title + "  (page " + (pageNumber + 1) + " of " + PageCount + ")", FontSize = 16, FontWeight = FontWeights.Bold };
            // Grid rejects a span below 1, so a grid with no printable columns still gets a span
            // of 1.
            Grid.SetColumnSpan(title, Math.Max(1, m_columns.Count));
            table.Children.Add(title);

            AddRow(table, m_columns.Select(c => new TextBlock { Text = Convert.ToString(c.Header), FontWeight = FontWeights.Bold }));
            // Page numbers start at 0. With 42 rows per page, page 1 prints rows 42 to 83, and the
            // last page may hold fewer.
            foreach (var row in m_rows.Skip(pageNumber * m_rowsPerPage).Take(m_rowsPerPage))
            {
                AddRow(table, m_columns.Select(c => CellText(row, c)));
            }

            var page = new Border { Padding = m_margin, Child = table };
            // The Border is never shown in a window, so it is measured, arranged and laid out here
            // so it has its size before it is printed.
            page.Measure(m_pageSize);
            page.Arrange(new Rect(m_pageSize));
            page.UpdateLayout();

            return new DocumentPage(page, m_pageSize, new Rect(m_pageSize), new Rect(m_pageSize));
        }

        private static void AddRow(Grid table, IEnumerable<TextBlock> cells)
        {
            // Each call adds one row. The title sits in row 0 by default, so the header lands in
            // row 1 and the data rows follow.
            table.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ROW_HEIGHT) });
            int col = 0;
            foreach (var cell in cells)
            {
                cell.TextTrimming = TextTrimming.CharacterEllipsis;
                cell.Margin = new Thickness(2, 0, 2, 0);
                Grid.SetRow(cell, table.RowDefinitions.Count - 1);
                Grid.SetColumn(cell, col++);
                table.Children.Add(cell);
            }
        }

        private static TextBlock CellText(object row, DataGridBoundColumn column)
        {
            // The row item becomes the DataContext, so the column's binding path and string format
            // work on it just as they do in the grid.
            var cell = new TextBlock { DataContext = row };
            if (column.Binding != null)
            {
                // If the column has no binding, the cell stays empty.
                BindingOperations.SetBinding(cell, TextBlock.TextProperty, column.Binding);
            }
            return cell;
        }
    }
}
