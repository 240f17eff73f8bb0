// Stand-in for the Teigha (ODA) SDK: iterates the entities of a block or the attributes of a reference.
using System.Collections.Generic;
using Teigha.Core;

namespace Teigha.TD
{
    public class OdDbObjectIterator : OdRxObject
    {
        private readonly IList<OdDbEntity> _items;
        private readonly bool _skipErased;
        private int _index;

        internal OdDbObjectIterator(IList<OdDbEntity> items, bool skipErased)
        {
            _items = items;
            _skipErased = skipErased;
        }

        public void start()
        {
            _index = 0;
            Skip();
        }

        public bool done() => _index >= _items.Count;

        public void step()
        {
            _index++;
            Skip();
        }

        public OdDbEntity entity(OpenMode openMode = OpenMode.kForRead) => done() ? null : _items[_index];

        public OdDbObjectId objectId() => done() ? null : _items[_index].objectId();

        private void Skip()
        {
            while (_skipErased && !done() && _items[_index].isErased())
            {
                _index++;
            }
        }
    }
}
