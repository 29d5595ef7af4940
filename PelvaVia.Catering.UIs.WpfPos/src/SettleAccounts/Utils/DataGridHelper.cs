/*
 * Extension methods for reaching realized UI elements of a DataGrid that uses UI virtualization.
 * GetRow asks the item container generator for a row and, if it is not realized, updates layout,
 * scrolls the item into view and asks again. GetCell builds on GetRow and searches the row's
 * visual tree with GetVisualChild for the cells presenter; FindDataGridTemplateColumnControl uses
 * GetRow to realize a row and then finds a named control in a template column's cell. These
 * lookups can scroll the grid as a side effect.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PelvaVia.Catering.UIs.WpfPos.SettleAccounts.Utils
{
    /// <summary>
    /// DataGrid扩展
    /// </summary>
    public static class DataGridHelper
    {
        /// <summary>
        /// 获取指定行列的DataGridCell
        /// </summary>
        public static DataGridCell GetCell(this DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            // rowIndex is a position in Items; when the row is not realized, an index outside
            // Items throws from the Items indexer inside GetRow.
            DataGridRow row = GetRow(dataGrid, rowIndex);


            if (row != null)
            {
                //获取指定列对应的DataGridCell，这里采用递归方式查找
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                // A cell in a realized row can still be unrealized when columns are virtualized,
                // so the column is scrolled into view and the presenter asked once more; the
                // result may still be null.
                if (cell == null)
                {
                    //如果仍然找不到则调用指定单元格可视化方法
                    dataGrid.ScrollIntoView(row, dataGrid.Columns[columnIndex]);
                    cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                }

                return cell;
            }

            return null;
        }


        /// <summary>
        /// 获取指定行的DataGridRow
        /// </summary>
        public static DataGridRow GetRow(this DataGrid dataGrid, int rowIndex)
        {
            //向数据源容器获取指定索引对应的DataGridRow，这里直接在dataGrid是获取不到dataGridRow的，原因是使用了UI虚拟化技术
            DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            // Layout is updated, the item scrolled into view, then the generator asked once more;
            // the returned row can still be null.
            if (dataGridRow == null)
            {
                //如果找不到则调用指定行可视化方法
                dataGrid.UpdateLayout();
                dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
                dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as DataGridRow;
            }

            return dataGridRow;
        }


        /// <summary>
        /// 调用指定元素的可视化树的下一层找出DataGridCellsPresenter
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first pre-order search: each child is tested before its own descendants and
            // the first match ends the loop; the parent itself is not tested, and null is returned
            // when no descendant is of type T.
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        /// <summary>
        /// 查找DataGridTemplateColumn中的控件
        /// </summary>
        /// <param name="myDataGrid"></param>
        /// <param name="columnIndex"></param>
        /// <param name="rowIndex"></param>
        /// <param name="controlName">控件名称</param>
        /// <returns></returns>
        public static object FindDataGridTemplateColumnControl(this DataGrid myDataGrid, int columnIndex, int rowIndex, string controlName)
        {
            // GetCellContent returns null for a row that is not realized; the row is then brought
            // into view, and null is returned if it still has no content to search in.
            var myCotentPresenter = myDataGrid.Columns[columnIndex].GetCellContent(myDataGrid.Items[rowIndex]);
            if (myCotentPresenter == null)
            {
                //如果找不到则先将指定行可视化
                myDataGrid.GetRow(rowIndex);
                myCotentPresenter = myDataGrid.Columns[columnIndex].GetCellContent(myDataGrid.Items[rowIndex]);
                if (myCotentPresenter == null)
                {
                    return null;
                }
            }
            // Precondition: the column must be a DataGridTemplateColumn; FindName searches the
            // namescope the CellTemplate created for this cell's content and returns null when no
            // element has controlName.
            var myDataGridTemplateColumn = myDataGrid.Columns[columnIndex] as DataGridTemplateColumn;
            return myDataGridTemplateColumn.CellTemplate.FindName(controlName, myCotentPresenter);
        }
    }
}
