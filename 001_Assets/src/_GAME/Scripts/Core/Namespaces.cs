// Namespaces the scripts import; their content is not part of this project.
namespace EVVOTOR.Physics { }
namespace EVVOTOR.Serialization { }
namespace Tellador.Assets.Scripts.EasyAsset { }
namespace Common { }
namespace Game { }
