// Namespaces that scripts import and use nothing from: the libraries that filled them are not part
// of this program, so each stands here empty for its using directive.
namespace SampleClassLibrary.IAP { }
namespace BasicIAP { }
namespace DavinciCommunity.Common { }
namespace CommonSerializer { }
namespace Quiz { }
namespace I2.Loc { }
namespace Fenlera.UI.Components { }
namespace Fenlera.Localization { }
