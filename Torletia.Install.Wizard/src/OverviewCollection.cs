/*
 * Typed list of OverviewItem objects built on CollectionBase, with typed indexer, add, remove,
 * enumeration and in-place sorting.
 */
using System.Collections;
using System.Collections.Generic;

namespace Torletia.Install.Wizard
{
    [System.Serializable()]
    public class OverviewCollection : CollectionBase, IEnumerable
    {
        #region Constructors
        
        //Default Constructor
        public OverviewCollection()
        {
        }
        #endregion Constructors

        #region Public Methods
        public void Add(OverviewItem item)
        {
            // CollectionBase rejects null with ArgumentNullException.
            this.List.Add(item);
        }

        public void Remove(OverviewItem item)
        {
            // Throws ArgumentException if absent; OverviewItem keeps default equality, so matching
            // is by reference.
            this.List.Remove(item);
        }
        #endregion Public Methods

        #region Standard ICollectionBase Methods

        public OverviewItem this[int index]
        {
            get
            {
                return (OverviewItem)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }


        /// <summary>
        /// foreach over this type binds to this public method.
        /// </summary>
        public OverviewEnumerator GetEnumerator()
        {
            return new OverviewEnumerator(this);
        }

        public void Sort(IComparer comparer)
        {
            // Adapter wraps the list without copying, so sorting reorders this collection itself.
            ArrayList sortArrayList = System.Collections.ArrayList.Adapter(this.List);
            sortArrayList.Sort(0, sortArrayList.Count, comparer);
        }

        IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion Standard ICollectionBase Methods
    }
}
