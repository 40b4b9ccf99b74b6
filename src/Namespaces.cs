// Namespaces that game files import without using anything from them.
namespace SolvaVo.AdMob { }
namespace SolvaVo.Audio { }
namespace SolvaVo.Domain { }
namespace SolvaVo.Extensions { }
namespace SolvaVo.Save { }
namespace SolvaVo.SceneManagement { }
namespace SolvaVo.Serialization { }
namespace MassEnvironment.Coroutines { }
namespace MassUnityPurchaseCollection { }
