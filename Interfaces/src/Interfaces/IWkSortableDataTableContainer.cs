/*
 * A DataTable whose selected row can be moved up or down; HasChanged reports whether that
 * happened.
 */
using JalreRio;
using System.Data;

namespace Interfaces
{
    public interface IWkSortableDataTableContainer
    {
       int SelectedIndex { get; set; }
       void MoveUp();
        void MoveDown();
        bool HasChanged { get; }
        DataTable Data { get; }
    }
}
