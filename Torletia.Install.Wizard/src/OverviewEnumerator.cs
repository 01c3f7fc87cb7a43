/*
 * Walks an OverviewCollection by index, reading the collection itself rather than a copy.
 */
using System.Collections;

namespace Torletia.Install.Wizard
{
    /// <summary>Enumerator for the items of an <see cref="OverviewCollection"/>.</summary>
    public class OverviewEnumerator : IEnumerator
    {
        private OverviewCollection m_collection;
        /// <summary>
        /// -1 is before the first item; MoveNext steps first and then compares with Count, so an
        /// empty collection gives false on the first call.
        /// </summary>
        private int m_index = -1;

        public OverviewEnumerator(OverviewCollection collection)
        {
            m_collection = collection;
        }

        public void Reset()
        {
            m_index = -1;
        }

        public bool MoveNext()
        {
            m_index++;
            return m_index < m_collection.Count;
        }

        public OverviewItem Current
        {
            get { return m_collection[m_index]; }
        }
        
        object IEnumerator.Current
        {
            get { return this.Current; }
        }
    }
}
