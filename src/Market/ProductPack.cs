/*
 * Describes a product that bundles other items, each given as an item name and a quantity, and
 * stores the bundle as a fixed-size array.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Market {
    [System.Serializable]
    public class PackItem {
        public string item;
        public float quantity;
    }

    [System.Serializable]
    public class ProductPack : Product {

        [SerializeField]
        protected PackItem[] m_items;

        public ProductPack (string id, string inapId, string name, string description, float quantity, System.Collections.Generic.IEnumerable<PackItem > items)
            :base (id, inapId, name, description, quantity) {

            SetItems(items);
        }

        public PackItem[] Items {
            get {
                return m_items;
            }

            set {
                SetItems(value);
            }
        }

        /// <summary>
        /// Enumerates the sequence twice, once to size the array and once to fill it, so the source
        /// must yield the same items both times. The array is new, but the PackItem objects are
        /// shared with the caller.
        /// </summary>
        public void SetItems (IEnumerable<PackItem> items) {
            int numItems = 0;
            foreach (PackItem p in items) {
                numItems++;
            }

            m_items = new PackItem[numItems];
            numItems = 0;

            foreach (PackItem p in items) {
                m_items[numItems++] = p;
            }
        }
    }
}
