using System.Linq;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.Map.Service;
using Zenbeto.Core;

namespace BRIRIBEX.WEEDastic.Maps
{
    public partial class MapService
    {
        /// <summary>
        /// True when a downloaded offline package covers the point: one of the packages the package
        /// manager suggests for it is local.
        /// </summary>
        public async Task<bool> ExistOfflineMapForPoint(MapLocation location)
        {
            var packageManager = (MapPackageManager)_packageManager;
            await packageManager.InitializePackageManager();

            var position = proj.FromWgs84(new MapPos(location.Longitude, location.Latitude));
            return packageManager.PackageManager.SuggestPackages(position, proj)
                .Any(package => packageManager.PackageManager.GetLocalPackage(package.PackageId) != null);
        }
    }
}
