// Namespaces that files import but that hold no type in this repository (they belonged to other
// assemblies of the product); declared here so that those imports resolve.
namespace JalleTro.Converters
{
}

namespace JalleTro.Services
{
}

namespace BelviNia.Data
{
}

namespace BelviNia.Model.Abstract
{
}
