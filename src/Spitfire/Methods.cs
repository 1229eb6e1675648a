/*
 * Base for the static method classes. Each property fetches Persistence, QueueExecutor or Cache
 * from the SpitfireGameObject singleton on every access.
 */
using DavinciConnector;
using Fenlera;

namespace Spitfire
{
    public class Methods
    {
        protected static IPersistence Persistence
        {
            get { return Singleton<SpitfireGameObject>.Instance.Persistence; }
        }

        protected static QueueExecutor QueueExecutor
        {
            get { return Singleton<SpitfireGameObject>.Instance.QueueExecutor; }
        }

        protected static Cache Cache
        {
            get { return Singleton<SpitfireGameObject>.Instance.Cache; }
        }
    }
}
