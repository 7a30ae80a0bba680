/*
 * A plain growable holder of SheetData.DataUnit rows. Rows keep insertion order, and that order is
 * the index used by every getter. The typed getters cast each row through object, so the caller's
 * T is checked only at run time.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RowDataContainer
{
    public class ResultDataChunk
    {
        public List<RowDataContainer.SheetData.DataUnit> ltDataUnit = new List<RowDataContainer.SheetData.DataUnit>();


        ////[Public Methods]////
        public virtual void AddDataUnit(RowDataContainer.SheetData.DataUnit kDataUnit)
        {
            ltDataUnit.Add(kDataUnit);
        }

        public virtual RowDataContainer.SheetData.DataUnit GetDataUnit(int iDataIndex)
        {
            // No bounds check: an index below zero or at or past the count throws
            // ArgumentOutOfRangeException.
            return ltDataUnit[iDataIndex];
        }

        public virtual RowDataContainer.SheetData.DataUnit[] GetDataUnitsToArray()
        {
            return ltDataUnit.ToArray();
        }

        public virtual T GetDataUnitByType<T>(int iDataIndex)
        {
            // Casting through object lets any T compile; a row that is not a T throws
            // InvalidCastException.
            return (T)(System.Object)ltDataUnit[iDataIndex];
        }

        public virtual T[] GetDataUnitsToArrayByType<T>()
        {
            List<T> ltContainer = new List<T>();

            // Iterates a snapshot array. One row of the wrong type throws, and then no partial
            // array is returned.
            foreach (RowDataContainer.SheetData.DataUnit kDataUnit in ltDataUnit.ToArray())
                ltContainer.Add((T)(System.Object)kDataUnit);

            return ltContainer.ToArray();
        }

        public virtual int GetDataUnitCount()
        {
            return ltDataUnit.Count;
        }
    }
}
