/*
 * Lazy singleton for each subtype of user properties. The first access to Instance creates T,
 * which needs a public parameterless constructor, and runs Init. Init opens file storage under the
 * persistent data path with the shared key and only then calls the subclass's Load.
 */
using System;
using DavinciConnector;
using UnityEngine;

namespace Fenlera {
    public abstract class UserPropertiesBase<T> where T : UserPropertiesBase<T> {
        protected IPersistence dataPersistence;

        protected readonly static byte[] sharedKey = Encryption.StringToByteArray("0000000000000000000000000000000000000000000000000000000000000000");

        private static T instance;
        public static T Instance {
            get {
                if (instance == null) {
                    instance = Activator.CreateInstance<T>();
                    instance.Init();
                }
                return instance;
            }
        }

        protected abstract void Load();
        public abstract bool Save();

        protected virtual void Init() {
            this.dataPersistence = new FilePersistence(Application.persistentDataPath + "/userproperties/", sharedKey);
            this.Load();
        }
    }
}
