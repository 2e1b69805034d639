// Stands in for the app's own component PELVIREX.GridContainer (missing from the first commit): a paged/scrolled grid of
// elements built from a provider, configured per grid name (GridsConfig/<gridName>). Layout bodies are filled in by a later issue.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELVIREX
{
    public class GridContainer : MonoBehaviour
    {
        public enum SpacingSize { small, medium, big }

        public bool paginStyleNoEditable;
        public int maxCols;
        public int maxRows;
        public Dictionary<string, Comparison<object>> SortingFunctions = new Dictionary<string, Comparison<object>>();

        public void Init(string gridName, Func<int, List<object>> initsProvider, int startID, int cols, int rows, SpacingSize spacing, ObjectMethod onClick)
        {
            throw new NotImplementedException();
        }

        public Vector2int GetRowsForColsMinMax(int cols)
        {
            throw new NotImplementedException();
        }

        public Vector2int GetColsForRowsMinMax(int rows)
        {
            throw new NotImplementedException();
        }

        public void Refresh(int arg1 = 0, bool arg2 = false, bool arg3 = false, bool arg4 = false)
        {
            throw new NotImplementedException();
        }

        public void ProtectElement(GridElement element)
        {
            throw new NotImplementedException();
        }
    }
}
