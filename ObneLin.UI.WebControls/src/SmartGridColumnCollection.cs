/*
 * Keeps a grid's columns in the ArrayList passed in and notifies the owner, when there is one,
 * after each Add, AddAt or Clear. As IStateManager it starts tracking on every column, saves one
 * state per column in list order and loads them back by the same positions, so the columns must be
 * recreated in the same order before LoadViewState. Columns added after tracking starts are
 * tracked and marked dirty at once.
 */
using System;
using System.Collections;
using System.Web.UI;

namespace ObneLin.UI.WebControls
{
    /// <summary>
    /// The columns of a SmartGrid, in display order. Their states are saved and loaded by position.
    /// </summary>
    public class SmartGridColumnCollection : ICollection, IStateManager
    {
        private SmartGrid owner;
        private ArrayList columns;
        private bool isTracking = false;

        public SmartGridColumnCollection(SmartGrid owner, ArrayList columns)
        {
            this.owner = owner;
            this.columns = columns;
        }

        public int Count
        {
            get { return columns.Count; }
        }

        public SmartGridColumn this[int index]
        {
            get { return (SmartGridColumn)columns[index]; }
        }

        public void Add(SmartGridColumn column)
        {
            AddAt(-1, column);
        }

        /// <summary>
        /// Inserts the column at index (-1 appends). A column already in the collection is moved.
        /// A column added while the collection tracks has all its settings saved.
        /// </summary>
        public void AddAt(int index, SmartGridColumn column)
        {
            // Removing first keeps a column from being listed twice and moves an existing one: [a,
            // b, c] with AddAt(0, c) gives [c, a, b]; the index is compared against the shortened
            // list.
            columns.Remove(column);
            // An index past the end appends, e.g. 5 on two columns; a negative index other than -1
            // reaches Insert, which throws.
            if (index == -1 || index > columns.Count)
                columns.Add(column);
            else
                columns.Insert(index, column);
            if (isTracking)
            {
                ((IStateManager)column).TrackViewState();
                // Settings set before the column was added were not tracked, so SetDirty makes its
                // next saved state include them.
                column.SetDirty();
            }
            if (owner != null)
                owner.OnColumnsChanged();
        }

        public void Clear()
        {
            // Tracking stays on, so later additions are still tracked.
            columns.Clear();
            if (owner != null)
                owner.OnColumnsChanged();
        }

        public int IndexOf(SmartGridColumn column)
        {
            return columns.IndexOf(column);
        }

        /// <summary>
        /// The first column of that name, else null.
        /// </summary>
        public SmartGridColumn FromColumnName(string columnName)
        {
            foreach (SmartGridColumn column in columns)
            {
                // Case-sensitive ordinal comparison.
                if (column.ColumnName == columnName)
                    return column;
            }
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            return columns.GetEnumerator();
        }

        public void CopyTo(Array array, int index)
        {
            columns.CopyTo(array, index);
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        #region IStateManager
        bool IStateManager.IsTrackingViewState
        {
            get { return isTracking; }
        }

        void IStateManager.TrackViewState()
        {
            isTracking = true;
            foreach (SmartGridColumn column in columns)
                ((IStateManager)column).TrackViewState();
        }

        object IStateManager.SaveViewState()
        {
            object[] states = new object[columns.Count];
            bool any = false;
            for (int i = 0; i < columns.Count; i++)
            {
                states[i] = ((IStateManager)columns[i]).SaveViewState();
                // Null states stay as placeholders so positions still line up with the columns on
                // load.
                any |= states[i] != null;
            }
            return any ? states : null;
        }

        void IStateManager.LoadViewState(object savedState)
        {
            object[] states = savedState as object[];
            if (states == null)
                return;
            // Stops at the shorter of the two, so extra saved states or extra columns are ignored.
            for (int i = 0; i < states.Length && i < columns.Count; i++)
                ((IStateManager)columns[i]).LoadViewState(states[i]);
        }
        #endregion
    }
}
