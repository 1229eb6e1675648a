/*
 * Json.NET serializer setting enums. Their numbers follow the library's own values so settings
 * stay compatible, and the Flags-marked enums combine by bitwise OR.
 */
namespace Newtonsoft.Json
{
    using System;

    public enum ConstructorHandling
    {
        Default = 0,
        AllowNonPublicDefaultConstructor = 1
    }

    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        /// <summary>
        /// 3 is Ignore | Populate, that is 1 | 2.
        /// </summary>
        IgnoreAndPopulate = 3
    }

    public enum Formatting
    {
        None = 0,
        Indented = 1
    }

    public enum MemberSerialization
    {
        OptOut = 0,
        OptIn = 1
    }

    public enum MissingMemberHandling
    {
        Ignore = 0,
        Error = 1
    }

    public enum NullValueHandling
    {
        Include = 0,
        Ignore = 1
    }

    public enum ObjectCreationHandling
    {
        Auto = 0,
        Reuse = 1,
        Replace = 2
    }

    [Flags]
    public enum PreserveReferencesHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// All equals Objects | Arrays, 1 | 2 = 3.
        /// </summary>
        All = 3
    }

    public enum ReferenceLoopHandling
    {
        Error = 0,
        Ignore = 1,
        Serialize = 2
    }

    public enum Required
    {
        Default = 0,
        AllowNull = 1,
        Always = 2
    }

    [Flags]
    public enum TypeNameHandling
    {
        None = 0,
        Objects = 1,
        Arrays = 2,
        /// <summary>
        /// Auto has its own bit, 4, so it is not part of All, which is only Objects | Arrays = 3;
        /// All | Auto would be 7.
        /// </summary>
        Auto = 4,
        All = 3
    }
}
