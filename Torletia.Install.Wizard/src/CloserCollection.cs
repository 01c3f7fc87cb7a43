/*
 * Holds the closers in insertion order as a typed list over CollectionBase. The public
 * GetEnumerator returns a CloserEnumerator for typed foreach, and the explicit IEnumerable version
 * hands back the same enumerator.
 */
using System.Collections;

namespace Torletia.Install.Wizard
{
    /// <summary>
    /// Typed wrapper over CollectionBase for the closers of the selected packages.
    /// </summary>
    public class CloserCollection : CollectionBase, IEnumerable
    {
        public void Add(CloserBase closer)
        {
            this.List.Add(closer);
        }

        public CloserBase this[int index]
        {
            get
            {
                return (CloserBase)this.List[index];
            }
        }

        public CloserEnumerator GetEnumerator()
        {
            return new CloserEnumerator(this);
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
