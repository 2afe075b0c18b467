/*
 * Persists store items as a JSON file under the application's persistent data path. It keeps one
 * tree whose root holds a Currencies object and a Products object, each mapping an item Id to a
 * flat object of the string fields that the item's Serialize produces. Awake builds an empty tree,
 * Read replaces it with the file's contents, the Set methods overwrite entries in memory, the Get
 * methods rebuild items from them, and Save writes the whole tree back as text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;

namespace Market {
    public class StorageSJSON : MonoBehaviour {

        [SerializeField]
        protected string m_filePath ;

        /// <summary>
        /// m_products and m_currencies point into m_root, so changes made through them appear in
        /// what Save writes; Read repoints all three.
        /// </summary>
        private JSONNode m_root;
        private JSONNode m_products;
        private JSONNode m_currencies;

        #region Public Properties
        public virtual string FilePath {
            get {
                return m_filePath;
            }
        }
        #endregion

        private void Awake () {
            Initialize();
        }

        #region Protected methods
        protected virtual void Initialize () {
            m_root = InstanceRoot();

            m_currencies = new JSONClass();
            m_products = new JSONClass();
            // Both sections exist from the start, so Set and Get calls work even when no file is
            // ever read.
            m_root.Add("Currencies", m_currencies);
            m_root.Add("Products", m_products);
        }
        #endregion

        public virtual void SetValue (string key, string value) {
            // An empty key is ignored; otherwise the string is stored as a top-level field beside
            // Currencies and Products.
            if (key.Length <= 0) {
                return;
            }

            if (m_root != null) {
                m_root[key] = value;
            }
        }

        public virtual string GetValue (string key) {
            if (key.Length <= 0) {
                return string.Empty;
            }

            if (m_root != null) {
                return m_root[key];
            }

            return string.Empty;
        }

        public virtual void SetCurrency (Currency c) {
            JSONClass data = new JSONClass();
            Dictionary<string, string> values = c.Serialize();
            foreach (var d in values) {
                data[d.Key] = d.Value;
            }

            // Add replaces an existing entry with the same Id, so saving an item again overwrites
            // its earlier snapshot instead of duplicating it.
            m_currencies.Add(c.Id, data);
        }

        public virtual Currency GetCurrency (string id) {
            // A blank currency with the requested id supplies the list of field names to copy and
            // also serves as the result, so a missing entry gives stock 0 and an empty name.
            Currency c = new Currency(id, 0f, string.Empty);
            Dictionary<string, string> values = c.Serialize();
            Dictionary<string, string> result = new Dictionary<string, string>();
            JSONNode data = m_currencies[c.Id];
            if (data != null) {
                foreach (var d in values) {
                    result.Add(d.Key, data[d.Key]);
                }

                c.Deserialize(result);
            }
            return c;
        }

        public virtual void SetProduct (Product p) {
            JSONClass data = new JSONClass();
            Dictionary<string, string> values = p.Serialize();
            foreach (var d in values) {
                data[d.Key] = d.Value;
            }

            m_products.Add(p.Id, data);
        }

        public virtual Product GetProduct (string id) {
            // Same scheme as GetCurrency; a missing entry yields quantity 0 and not equipped.
            Product p = new Product(id, string.Empty, string.Empty, string.Empty, 0f);
            Dictionary<string, string> values = p.Serialize();
            Dictionary<string, string> result = new Dictionary<string, string>();
            JSONNode data = m_products[p.Id];
            if (data != null) {
                foreach (var d in values) {
                    result.Add(d.Key, data[d.Key]);
                }

                p.Deserialize(result);
            }
            return p;
        }

        protected virtual JSONNode InstanceRoot () {
            return new JSONClass();
        }

        protected virtual JSONNode InstanceRoot (string data) {
            return JSON.Parse(data);
        }

        /// <summary>
        /// Accede a la memoria externa de la aplicacion, en este
        /// caso el sistema de archivos, para leer el contenido del
        /// archivo de guardado
        /// </summary>
        /// <param name="errorMsg">Msg.</param>
        public virtual bool Read (out string errorMsg) {
            // FilePath is relative to persistentDataPath; a missing file returns false and leaves
            // the current tree unchanged.
            string fullPath = Path.Combine(Application.persistentDataPath, FilePath);
            if (File.Exists(fullPath) == false) {
                errorMsg = "File does not exist";
                return false;
            }

            errorMsg = string.Empty;

            StreamReader sr = new StreamReader(fullPath);
            string data = sr.ReadToEnd();
            sr.Close();
            // If parsing yields null, m_root becomes null while the section references keep
            // pointing at the previous tree.
            m_root = JSON.Parse(data);
            if (m_root != null) {
                m_currencies = m_root["Currencies"];
                m_products = m_root["Products"];
            }

            return true;
        }

        /// <summary>
        /// Almacena los datos en el sistema de archivos.
        /// </summary>
        /// <param name="errorMsg">Error message.</param>
        public virtual bool Save(out string errorMsg) {
            errorMsg = string.Empty;

            string fullPath = Path.Combine(Application.persistentDataPath, m_filePath);

            if (m_root != null) {
                StreamWriter sw = new StreamWriter(fullPath);
                // Writes the compact single-line form, with every scalar quoted as a string.
                sw.Write(m_root.ToString());
                sw.Close();
            }
            else {
                errorMsg = "m_root null";
                Debug.Log("m_root null");
                return false;
            }

            return true;
        }
    }
}
