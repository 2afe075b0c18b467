/*
 * Models a game currency as an id, a float stock and a display name, and converts it to and from
 * the flat string dictionary that the JSON storage persists.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Market {
    /// <summary>
    /// Clase que define una moneda generica para el juego
    /// </summary>
    [System.Serializable]
    public class Currency {

        [SerializeField]
        protected string m_id;
        [SerializeField]
        protected float m_stock;
        [SerializeField]
        protected string m_name;

        public Currency(string id, float stock, string name)
        {
            m_id = id;
            m_stock = stock;
            m_name = name;
        }

        #region Public Properties
        /// <summary>
        /// Identificador unico para el currency
        /// </summary>
        public string Id {
            get {
                return m_id;
            }
            set {
                this.m_id = value;
            }
        }
        public float Stock {
            get {
                return m_stock;
            }
            set {
                 m_stock = value;
            }
        }
        /// <summary>
        /// Nombre que va a ver el jugador en la pantalla
        /// </summary>
        public string Name {
            get {
                return m_name;
            }
            set {
                m_name = value;
            }
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Each value becomes a string under a fixed key; the storage also uses this key set as the
        /// list of fields to read back.
        /// </summary>
        public Dictionary<string, string> Serialize () {
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add("ID", Id);
            result.Add("Stock", Stock.ToString());
            result.Add("Name", Name);

            return result;
        }

        public bool Deserialize (Dictionary<string, string> keys) {
            // Applies only when the dictionary's ID equals this currency's Id, so a record for
            // another currency returns false and leaves this one untouched. Once matched, Stock
            // and Name must be present and Stock must parse as a float, or an exception escapes.
            if (keys.ContainsKey("ID") && keys["ID"] == Id) {
                Stock = float.Parse(keys["Stock"]);
                Name = keys["Name"];

                return true;
            }

            return false;
        }
        #endregion
    }
}
