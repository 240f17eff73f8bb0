// Stand-in for the Teigha (ODA) SDK: iterates the records of a symbol table, skipping erased ones.
using System.Collections.Generic;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbSymbolTableIterator : OdRxObject
    {
        private readonly IList<OdDbSymbolTableRecord> _records;
        private int _index;

        internal OdDbSymbolTableIterator(IList<OdDbSymbolTableRecord> records)
        {
            _records = records;
        }

        public void start()
        {
            _index = 0;
            Skip();
        }

        public bool done() => _index >= _records.Count;

        public void step()
        {
            _index++;
            Skip();
        }

        public OdDbSymbolTableRecord getRecord(OpenMode openMode = OpenMode.kForRead) => done() ? null : _records[_index];

        private void Skip()
        {
            while (!done() && _records[_index].isErased())
            {
                _index++;
            }
        }
    }
}
