/*
 * Models a buyable item with an id, an optional in-app purchase id, a player-facing name and
 * description, an owned quantity and an equipped flag. It converts to and from a flat string
 * dictionary for the JSON storage. Equality and hashing depend only on Id, so list lookups and
 * removals in the store match products by Id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Market {
    /// <summary>
    /// Clase que define un objeto generico comprable
    /// </summary>
    [System.Serializable]
    public class Product {

        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected string m_idIAP; //identificador In App Purchaise
        [SerializeField]
        protected string m_description;
        [SerializeField]
        protected string m_name;
        /// <summary>
        /// Not marked for Unity serialization, so the inspector never holds it; it persists only
        /// through Serialize and Deserialize.
        /// </summary>
        protected bool m_equipped;
        [SerializeField]
        protected float m_quantity;

        public Product(string id, string inapId, string name, string description, float quantity)
        {
            m_id = id;
            m_idIAP = inapId;
            m_quantity = quantity;
            m_description = description;
            m_name = name;
            m_equipped = false;
        }

        #region Public properties
        /// <summary>
        /// Identificador unico para el producto
        /// </summary>
        /// <returns></returns>
        public string Id {
            get {
                return m_id;
            }
            set {
                this.m_id = value;
            }
        }
        /// <summary>
        /// Identificador en el market
        /// </summary>
        /// <returns></returns>
        public string IdIAP {
            get {
                return m_idIAP;
            }
            set {
                this.m_idIAP = value;
            }
        }
        /// <summary>
        /// Descripcion que ve el jugador del producto
        /// </summary>
        /// <returns></returns>
        public string Description {
            get {
                return m_description;
            }
            set {
                this.m_description = value;
            }
        }
        /// <summary>
        /// Nombre que ve el jugador del producto
        /// </summary>
        /// <returns></returns>
        public string Name {
            get {
                return m_name;
            }
            set {
                m_name = value;
            }
        }
        public bool Equipped {
            get {
                return m_equipped;
            }
            set {
                m_equipped = value;
            }
        }
        public float Quantity {
            get {
                return m_quantity;
            }
            set {
                m_quantity = value;
            }
        }
        #endregion

        /// <summary>
        /// Owned means a quantity strictly above zero; fractional amounts such as 0.5 count.
        /// </summary>
        public virtual bool IsBought() {
            if (Quantity > 0) {
                return true;
            }

            return false;
        }

        public bool IsIAP() {
            // Requires a non-null IAP id; an empty id makes this false.
            if (m_idIAP.Length > 0) {
                return true;
            }

            return false;
        }

        public Dictionary<string, string> Serialize () {
            Dictionary<string, string> result = new Dictionary<string, string>();

            result.Add("ID", Id);
            result.Add("IAPID", IdIAP);
            result.Add("Name", Name);
            result.Add("Description", Description);
            result.Add("Quantity", Quantity.ToString());
            // Equipped is written as bool.ToString, that is "True" or "False", which bool.Parse
            // accepts back.
            result.Add("Equipped", Equipped.ToString());

            return result;
        }

        public bool Deserialize (Dictionary<string, string> keys) {
            // Only a record whose ID matches this product is applied. All five other keys must
            // then be present and parse, or an exception escapes with the fields already assigned
            // before it left changed.
            if (keys.ContainsKey("ID") && keys["ID"] == Id) {

                IdIAP = keys["IAPID"];
                Name = keys["Name"];
                Description = keys["Description"];
                Quantity = float.Parse(keys["Quantity"]);
                Equipped = bool.Parse(keys["Equipped"]);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Two products with the same Id are equal even if their other fields differ; anything that
        /// is not a Product falls back to reference equality.
        /// </summary>
        public override bool Equals (object obj) {
            if (obj is Product) {
                Product p = (Product)obj;
                return Id.Equals(p.Id);
            }

            return base.Equals(obj);
        }

        /// <summary>
        /// Kept consistent with Equals so that equal products hash alike; Id must not be null here.
        /// </summary>
        public override int GetHashCode () {
            return Id.GetHashCode();
        }

    }
}
