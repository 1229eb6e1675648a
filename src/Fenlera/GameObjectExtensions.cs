/*
 * Extension helpers for GameObject. Activation and the activation query both defer to a
 * CustomActivator component when the object has one, and otherwise use Unity's own active flags,
 * so the two should be used together. The remaining helpers get or add a component, and
 * instantiate a prefab under a parent with its local transform reset.
 */
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// GameObject extensions.
    /// </summary>
    public static class GameObjectExtensions
    {
        public static void CustomActivate(
            this GameObject gameObject,
            bool activate,
            float? delay = null,
            System.Action callback = null)
        {
            // Whether this component exists decides the whole path; without it the delay argument
            // is ignored.
            CustomActivator activator = gameObject.GetComponent<CustomActivator>();
            if (activator != null)
            {
                if (activate)
                {
                    // The object is made active before Show is called, so it is already active
                    // while the activator shows it.
                    gameObject.SetActive(true);
                    activator.Show(delay, callback);
                }
                else
                {
                    // On hide the object stays active until the activator runs the completion
                    // action; then it is deactivated before the caller's callback runs.
                    activator.Hide(delay, () =>
                    {
                        gameObject.SetActive(false);

                        if (callback != null)
                            callback();
                    });
                }
            }
            else
            {
                // Without an activator, the callback runs at once, before this method returns.
                if (activate)
                {
                    gameObject.SetActive(true);

                    if (callback != null)
                    {
                        callback();
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                    if (callback != null)
                    {
                        callback();
                    }
                }

            }
        }

        public static bool IsActivated(this GameObject g)
        {
            var activator = g.GetComponent<CustomActivator>();
            if (activator != null)
            {
                // Reports the activator's isActive flag rather than the GameObject state, because
                // during a hide the object stays active until the activator finishes.
                return activator.isActive;
            }
            else
            {
                // activeInHierarchy is false when any parent is inactive, even if the object
                // itself is active.
                return g.activeInHierarchy;
            }
        }

        /// <summary>
        /// Gets the component if it exists, otherwise add a new component.
        /// </summary>
        /// <returns>The existing or added component.</returns>
        /// <param name="g">The game object.</param>
        /// <typeparam name="T">The component type.</typeparam>
        public static T GetAddComponent<T>(this GameObject g) where T : Component
        {
            var comp = g.GetComponent<T>();
            if (comp == null)
            {
                comp = g.AddComponent<T>();
            }
            return comp;
        }

        /// <summary>
        /// Instantiates the prefab as a child of parent with local position zero, no rotation and
        /// scale one.
        /// </summary>
        public static GameObject InstantiateUnderWithIdentityTransforms(this GameObject prefab, Transform parent)
        {
            GameObject instance = Object.Instantiate(prefab);
            // Passing false for worldPositionStays keeps the prefab's local values, which the next
            // three lines then reset to zero position, identity rotation and unit scale.
            instance.transform.SetParent(parent, false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            return instance;
        }
    }
}
