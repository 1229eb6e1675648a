/*
 * A class-only attribute that holds a uri, set by its constructor, plus a description and a
 * persisted flag.
 */
using System;

namespace DavinciConnector {
  [AttributeUsage(AttributeTargets.Class)]
  public class APIAttribute : Attribute {

    public string uri;
    public string description;
    public bool persisted;

    public APIAttribute(string uri) {
      this.uri = uri;
    }
  }

}
