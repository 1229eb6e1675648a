/*
 * Tells base-class objects from subclass objects in the JSON example code.
 */
using UnityEngine;

namespace DustinHorne.Json.Examples
{
    public enum JNObjectType
    {
        BaseClass,
        SubClass
    }
}
