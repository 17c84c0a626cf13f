/*
 * Builds the offline-map catalogue for the configuration screen and drives per-map download,
 * pause, resume and delete through the package manager. The constructor starts LoadData without
 * awaiting it. LoadData fetches the catalogue, builds a flat list of continent headers, country
 * headers and downloadable nodes, marks installed maps, and then registers GeneralPackageStatus as
 * the status callback. WaitForInitialization lets callers await that load. Clicks go to
 * DownloadCommandExecute, which issues a package call based on the node's DownloadState. Results
 * return through GeneralPackageStatus, and the two paths share _lastServicedMap and _removingMaps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.Map.Service;
using BRIRIBEX.WEEDastic.Properties;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using MvvmCross.Platform.Platform;
using MvvmCross.Plugins.Messenger;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.Map.UI.ViewModels
{
    public class MapConfigurationViewModel : BaseViewModel
    {
	    private readonly IMapPackageManager _packageManager;
        private readonly ISettingsManager _settingsManager;
        private readonly ILocalizationManager _localizationManager;
        private readonly IMvxMessenger _messenger;

        private ObservableCollection<MapNode> _mapNodes;
        /// <summary>
        /// Holds nodes whose Removing status has arrived but whose removal has not yet reported
        /// Ready. The Removing case adds entries, and the Ready case consumes them to tell a
        /// finished removal from a finished download.
        /// </summary>
        private readonly HashSet<MapNode> _removingMaps = new HashSet<MapNode>();
	    /// <summary>
	    /// The node most recently passed to the package manager by a click. GeneralPackageStatus
	    /// tries it first before searching MapNodes by id.
	    /// </summary>
	    private MapNode _lastServicedMap;
        /// <summary>
        /// LoadData sets this once, whether the load succeeds or fails. No exception is ever set on
        /// it, so WaitForInitialization's task always completes successfully.
        /// </summary>
        private TaskCompletionSource<bool> _tcs;
        private bool _useOfflineMaps;
        /// <summary>
        /// Stays false until LoadData ends. Until then, changing UseOfflineMaps saves the setting
        /// but publishes no message.
        /// </summary>
        private bool _initialized;

        public MapConfigurationViewModel(IMvxJsonConverter jsonConverter,
            [NotNull] IMapPackageManager packageManager,
            [NotNull] ISettingsManager settingsManager,
            [NotNull] ILocalizationManager localizationManager,
            [NotNull] INavigationControllerRegistry navigationControllerRegistry,
            [NotNull] IMvxMessenger messenger)
            : base(jsonConverter, navigationControllerRegistry)
        {
            if (packageManager == null)
                throw new ArgumentNullException("packageManager", "Package manager must not be NULL.");
            if (settingsManager == null)
                throw new ArgumentNullException("settingsManager", "Settings manager must not be NULL.");
            if (localizationManager == null)
                throw new ArgumentNullException("localizationManager", "Localization manager must not be NULL.");
            if (messenger == null)
                throw new ArgumentNullException("messenger", "Messenger must not be NULL.");

            _packageManager = packageManager;
            _settingsManager = settingsManager;
            _localizationManager = localizationManager;
            _messenger = messenger;
            // The field is read directly, not through the property, so loading the stored value
            // neither saves it again nor publishes a message.
            _useOfflineMaps = _settingsManager.UseOfflineMaps;
            ExpectedMaps = new List<string>();
            _tcs = new TaskCompletionSource<bool>();

            // LoadData is async void and not awaited, so the constructor returns before the
            // catalogue exists. MapNodes stays null until PrepareListOfRegions assigns it.
            LoadData();
        }

        public ObservableCollection<MapNode> MapNodes
        {
            get { return _mapNodes; }
            set
            {
                _mapNodes = value;
                RaisePropertyChanged("MapNodes");
            }
        }

        public bool UseOfflineMaps
        {
            get { return _useOfflineMaps; }
            set
            {
                // Setting the same value returns early, so a binding that pushes the current value
                // again does not save or publish.
                if (value == _useOfflineMaps)
                    return;

                _useOfflineMaps = value;
                RaisePropertyChanged("UseOfflineMaps");
                _settingsManager.UseOfflineMaps = _useOfflineMaps;
                // SaveAsync is not awaited, so the change message goes out without waiting for the
                // save, and any save failure is not observed here.
                _settingsManager.SaveAsync();
                SendMessageMapSettingsChanged();
            }
        }

        private void SendMessageMapSettingsChanged()
        {
            if (_initialized)
            {
                _messenger.Publish(new MapConfigurationChangedMessage(this)
                {
                    IsOfflineMap = UseOfflineMaps
                });
            }
        }

        /// <summary>
        /// Steps run in order: build the list, mark installed maps, then release waiters. Any
        /// exception in the first two steps is logged, and initialization still completes.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                var regions = await PrepareListOfRegions();
                // This must follow PrepareListOfRegions because it marks the nodes that call
                // created. It is also the step that registers the status callback.
                await UpdateStatusOfDownloadedRegions(regions);
            }
            catch (Exception ex)
            {
                // A failed or missing catalogue leaves the list unfilled; initialization still
                // completes, so waiters and the offline maps switch are not held back.
                Diagnostics.Trace.TraceError("Could not load offline maps. Reason: " + ex);
            }
            // The task is completed before _initialized is set to true.
            _tcs.SetResult(true);
            _initialized = true;
        }

        private async Task UpdateStatusOfDownloadedRegions(List<MapNode> regions)
        {
            foreach (var localMap in await _packageManager.GetLocalMaps())
            {
                // Only downloadable nodes (Country and CountryOneMap) can match. CountryInfo
                // headers, whose Id is the bare country code, are never marked. The id comparison
                // here is exact and case-sensitive, while GeneralPackageStatus ignores case.
                // Installed maps that are missing from the catalogue are skipped.
                var matchingNode = regions.FirstOrDefault(x => x.Id == localMap.Id && (x.ViewType == MapViewType.Country || x.ViewType == MapViewType.CountryOneMap));
                if (matchingNode != null)
                {
                    matchingNode.IsDownloaded = true;
                    matchingNode.Info = "ready".TranslateUsing(_localizationManager);
                    // Any version difference gives Refresh, so catalogue version 5 against
                    // installed version 4 offers an update; equal versions give Downloaded.
                    matchingNode.DownloadState = matchingNode.Version != localMap.Version ? MapDownloadState.Refresh : MapDownloadState.Downloaded;
                }
            }

            // The callback is registered only here. If loading throws before this point, the
            // package manager never gets it, and no status updates reach the list.
            _packageManager.DownloadPackageStatus = GeneralPackageStatus;
        }

        /// <summary>
        /// Gets one translation key per AddCountryRegion or AddCountryWithOneMap call, even when
        /// the catalogue has no map for that country.
        /// </summary>
        public List<string> ExpectedMaps { get; set; }

        private async Task<List<MapNode>> PrepareListOfRegions()
        {
            var maps = await _packageManager.GetAllOfflineMaps(_settingsManager.CurrentLanguage?.Name);
            // A null catalogue aborts loading; LoadData then completes initialization without a list.
            if (maps == null)
                throw new ArgumentNullException("maps", "Maps must not be NULL.");

            var regions = new List<MapNode>();
            // The call order fixes the display order: each continent header is followed by its
            // countries, and continents appear in this sequence.
            AddEuropeRegions(regions, maps);
            AddNorthAmericaRegions(regions, maps);
            AddCentralAmericaRegions(regions, maps);
            AddSouthAmericaRegions(regions, maps);
            AddAsiaRegions(regions, maps);
            AddAustraliaRegions(regions, maps);
            AddAfricaRegions(regions, maps);
            // The collection holds the same MapNode objects as regions, so changes made later by
            // UpdateStatusOfDownloadedRegions appear through each node's own notifications.
            MapNodes = new ObservableCollection<MapNode>(regions);

            return regions;
        }

	    private void AddEuropeRegions(List<MapNode> regions, List<MapRegion> maps)
	    {
		    AddNewContinent(regions, "Europe");

			AddCountryWithOneMap(regions, maps, "AT", "Austria");
			AddCountryWithOneMap(regions, maps, "BE", "Belgium");
			AddCountryWithOneMap(regions, maps, "DK", "Denmark");
			AddCountryWithOneMap(regions, maps, "EE", "Estonia");
			AddCountryWithOneMap(regions, maps, "FI", "Finland");
			// In Europe, France, Germany, Russia and Spain are listed as a header with sub-region
			// maps; every other country is a single map.
			AddCountryRegion(regions, maps, "FR", "France");
		    AddCountryRegion(regions, maps, "DE", "Germany");
		    AddCountryWithOneMap(regions, maps, "GR", "Greece");
			AddCountryWithOneMap(regions, maps, "HU", "Hungary");
			AddCountryWithOneMap(regions, maps, "IT", "Italy");
			AddCountryWithOneMap(regions, maps, "LV", "Latvia");
			AddCountryWithOneMap(regions, maps, "LT", "Lithuania");
			AddCountryWithOneMap(regions, maps, "NL", "Netherlands");
			AddCountryWithOneMap(regions, maps, "NO", "Norway");
			AddCountryWithOneMap(regions, maps, "PL", "Poland");
			AddCountryWithOneMap(regions, maps, "PT", "Portugal");
			AddCountryWithOneMap(regions, maps, "RO", "Romania");
			AddCountryRegion(regions, maps, "RU", "Russia");
			AddCountryRegion(regions, maps, "ES", "Spain");
			AddCountryWithOneMap(regions, maps, "SE", "Sweden");
		    AddCountryWithOneMap(regions, maps, "TR", "Turkey");
			AddCountryWithOneMap(regions, maps, "UA", "Ukraine");
			AddCountryWithOneMap(regions, maps, "GB", "UK");
		}

	    private void AddNorthAmericaRegions(List<MapNode> regions, List<MapRegion> maps)
	    {
		    AddNewContinent(regions, "NorthAmerica");

			AddCountryRegion(regions, maps, "CA", "Canada");
		    AddCountryRegion(regions, maps, "US", "US");
	    }

		private void AddCentralAmericaRegions(List<MapNode> regions, List<MapRegion> maps)
		{
			AddNewContinent(regions, "CentralAmerica");

			AddCountryWithOneMap(regions, maps, "CR", "CostaRica");
		    AddCountryWithOneMap(regions, maps, "GT", "Guatemala");
		}

		private void AddSouthAmericaRegions(List<MapNode> regions, List<MapRegion> maps)
		{
			AddNewContinent(regions, "SouthAmerica");

			AddCountryWithOneMap(regions, maps, "AR", "Argentina");
			AddCountryWithOneMap(regions, maps, "BO", "Bolivia");
			AddCountryRegion(regions, maps, "BR", "Brazil");
		    AddCountryWithOneMap(regions, maps, "CL", "Chile");
			AddCountryWithOneMap(regions, maps, "PY", "Paraguay");
			AddCountryWithOneMap(regions, maps, "UY", "Uruguay");
		}

		private void AddAsiaRegions(List<MapNode> regions, List<MapRegion> maps)
		{
			AddNewContinent(regions, "Asia");

			AddCountryWithOneMap(regions, maps, "BH", "Bahrain");
			AddCountryWithOneMap(regions, maps, "CN", "China");
			AddCountryWithOneMap(regions, maps, "IN", "India");
			AddCountryWithOneMap(regions, maps, "ID", "Indonesia");
		    AddCountryWithOneMap(regions, maps, "IQ", "Irak");
			AddCountryWithOneMap(regions, maps, "IL", "Israel");
		    AddCountryWithOneMap(regions, maps, "JP", "Japan");
			AddCountryWithOneMap(regions, maps, "JO", "Jordan");
			AddCountryWithOneMap(regions, maps, "LB", "Libanon");
			AddCountryWithOneMap(regions, maps, "KR", "Korea");
			AddCountryWithOneMap(regions, maps, "KW", "Kuwait");
		    AddCountryWithOneMap(regions, maps, "MY", "Malaysia");
			AddCountryWithOneMap(regions, maps, "OM", "Oman");
			AddCountryWithOneMap(regions, maps, "PK", "Pakistan");
			AddCountryWithOneMap(regions, maps, "PH", "Philippines");
			AddCountryWithOneMap(regions, maps, "QA", "Qatar");
		    AddCountryWithOneMap(regions, maps, "SA", "SaudiArabia");
			AddCountryWithOneMap(regions, maps, "LK", "SriLanka");
			AddCountryWithOneMap(regions, maps, "TH", "Thailand");
			AddCountryWithOneMap(regions, maps, "AE", "UAE");
			AddCountryWithOneMap(regions, maps, "VN", "Vietnam");
			AddCountryWithOneMap(regions, maps, "YE", "Yemen");
		}

		private void AddAustraliaRegions(List<MapNode> regions, List<MapRegion> maps)
		{
			AddNewContinent(regions, "Australia");

			AddCountryRegion(regions, maps, "AU", "Australia");
			AddCountryWithOneMap(regions, maps, "NZ", "NewZealand");
		}

		private void AddAfricaRegions(List<MapNode> regions, List<MapRegion> maps)
		{
			AddNewContinent(regions, "Africa");

			AddCountryWithOneMap(regions, maps, "EG", "Egypt");
			AddCountryWithOneMap(regions, maps, "ET", "Ethiopia");
			AddCountryWithOneMap(regions, maps, "KE", "Kenya");
			AddCountryWithOneMap(regions, maps, "LY", "Libya");
			AddCountryWithOneMap(regions, maps, "RW", "Rwanda");
		    AddCountryWithOneMap(regions, maps, "ZA", "SouthAfrica");
			AddCountryWithOneMap(regions, maps, "SD", "Sudan");
			AddCountryWithOneMap(regions, maps, "TZ", "Tanzania");
			AddCountryWithOneMap(regions, maps, "UG", "Uganda");
		}

		/// <summary>
		/// Adds a CountryInfo header whose Id is the country code and which has no command. It then
		/// adds one Country node for each catalogue map whose upper-cased Id starts with
		/// "&lt;code&gt;-". For example, "fr-north" matches "FR-". The header is added even when no
		/// map matches. The code must be upper case, because only the map Id is upper-cased.
		/// </summary>
		private void AddCountryRegion(List<MapNode> regions, List<MapRegion> maps, string newCountryCode, string countryTranslationKey)
	    {
		    var countryNode = new MapNode { Id = newCountryCode, Name = countryTranslationKey.TranslateUsing(_localizationManager), ViewType = MapViewType.CountryInfo };
		    var nodes = maps.Where(x => x.Id.ToUpper().StartsWith(string.Format("{0}-", newCountryCode))).Select(x => new MapNode
		    {
			    Id = x.Id,
			    Name = "- " + x.GetCountryName(),
			    Size = x.Size,
			    Info = "available".TranslateUsing(_localizationManager) + string.Format(" ({0:N0} MB)", x.Size),
			    Version = x.Version,
			    ViewType = MapViewType.Country,
			    OnClickCommand = new Command<MapNode>(DownloadCommandExecute)
		    }).ToList();

			regions.Add(countryNode);
		    regions.AddRange(nodes);
		    ExpectedMaps.Add(countryTranslationKey);
	    }

		private void AddCountryWithOneMap(List<MapNode> regions, List<MapRegion> maps, string newCountryCode, string countryTranslationKey)
	    {
		    // Matches the whole Id after ToUpperInvariant, so "at" matches "AT". There is no
		    // header. If nothing matches, no node is added, but the key still goes into
		    // ExpectedMaps. If the catalogue repeats an Id, one node is added per copy.
		    var countryNode = maps.Where(x => x.Id.ToUpperInvariant() == newCountryCode).Select(
				x => new MapNode
				{
					Id = x.Id,
					Name = countryTranslationKey.TranslateUsing(_localizationManager),
					Size = x.Size,
					Info = "available".TranslateUsing(_localizationManager) + string.Format(" ({0:N0} MB)", x.Size),
					Version = x.Version,
					ViewType = MapViewType.CountryOneMap,
					OnClickCommand = new Command<MapNode>(DownloadCommandExecute)
			    });

			regions.AddRange(countryNode);
		    ExpectedMaps.Add(countryTranslationKey);
	    }

		private void AddNewContinent(List<MapNode> regions, string newContinentTranslationKey)
		{
			// Continent headers have no Id and no command. GeneralPackageStatus's null-Id check
			// skips them when it searches.
			var continentNode = new MapNode { Name = newContinentTranslationKey.TranslateUsing(_localizationManager), ViewType = MapViewType.Continent };
			regions.Add(continentNode);
		}

		/// <summary>
		/// Completes after LoadData, whether or not the catalogue loaded. Callers should still
		/// check MapNodes for null afterwards.
		/// </summary>
		public Task WaitForInitialization()
        {
            return _tcs.Task;
        }

        /// <summary>
        /// Status callback from the package manager. It looks up the node by id ignoring case,
        /// trying _lastServicedMap first and then the first match in MapNodes. Ids with no matching
        /// node are ignored. val is used only as the progress percentage while Downloading.
        /// </summary>
        protected void GeneralPackageStatus(DownloadPackageStatus downloadPackageStatus, string mapId, int val)
        {

            var singleMap = _lastServicedMap != null && _lastServicedMap.Id.ToLower() == mapId.ToLower()
                ? _lastServicedMap
                : MapNodes.FirstOrDefault(x => x.Id != null && x.Id.ToLower() == mapId.ToLower());
            if (singleMap != null)
            {
                switch (downloadPackageStatus)
                {
                    case DownloadPackageStatus.Downloading:
                        singleMap.Info = "downloading".TranslateUsing(_localizationManager) + $" {val}%";
                        singleMap.IsBusy = false;
                        singleMap.IsError = false;
                        // The first progress report turns a Download or Refresh button into Pause,
                        // so the next click pauses. A node already in Play or Pause keeps its
                        // state.
                        if (singleMap.DownloadState == MapDownloadState.Download || singleMap.DownloadState == MapDownloadState.Refresh)
                            singleMap.DownloadState = MapDownloadState.Pause;
                        break;
                    case DownloadPackageStatus.Ready:
                        // Ready follows both a finished download and a finished removal; the maps
                        // recorded by Removing tell them apart.
                        if (_removingMaps.Remove(singleMap))
                        {
                            singleMap.DownloadState = MapDownloadState.Download;
	                        singleMap.Info = "available".TranslateUsing(_localizationManager) + string.Format(" ({0:N0} MB)", singleMap.Size);
							singleMap.IsDownloaded = false;
                        }
                        else
                        {
                            singleMap.Info = "ready".TranslateUsing(_localizationManager);
                            singleMap.DownloadState = MapDownloadState.Downloaded;
                            singleMap.IsDownloaded = true;
                        }
                        singleMap.IsBusy = false;
                        singleMap.IsError = false;
                        break;

                    case DownloadPackageStatus.Removing:
                        singleMap.Info = "removing".TranslateUsing(_localizationManager);
                        singleMap.IsBusy = false;
                        singleMap.IsDownloaded = false;
                        // The node goes back to Download as soon as removal starts, before Ready
                        // confirms it.
                        singleMap.DownloadState = MapDownloadState.Download;
                        singleMap.IsError = false;
                        _removingMaps.Add(singleMap);
                        break;
                    case DownloadPackageStatus.Waiting:
                        singleMap.Info = "waiting".TranslateUsing(_localizationManager);
                        // Waiting is the only status that sets IsBusy. While it is set,
                        // DownloadCommandExecute ignores clicks until another status clears it.
                        singleMap.IsBusy = true;
                        singleMap.IsError = false;
                        break;
                    case DownloadPackageStatus.Error:
                        singleMap.Info = "errorSmall".TranslateUsing(_localizationManager);
                        singleMap.IsBusy = false;
                        singleMap.IsError = true;
                        // A failed download that was showing Pause now shows Play. Because IsError
                        // is set, the next click restarts with DownloadPackage instead of
                        // continuing.
                        if (singleMap.DownloadState == MapDownloadState.Pause)
                            singleMap.DownloadState = MapDownloadState.Play;
                        break;

                    default:
                        // Only a status value outside the five handled ones reaches this branch,
                        // and it throws from inside the callback.
                        throw new ArgumentOutOfRangeException("downloadPackageStatus", downloadPackageStatus, null);
                }

                // Makes the node's command raise CanExecuteChanged so bound controls check it
                // again.
                RefreshCommands(singleMap);
            }
        }

        /// <summary>
        /// Acts on a click according to the node's state. Download and Refresh start a download.
        /// Pause pauses the download and moves the node to Play. Play restarts after an error, or
        /// else continues, and moves the node to Pause. Downloaded deletes the map and moves the
        /// node to Download. Clicks on busy nodes are ignored.
        /// </summary>
        private void DownloadCommandExecute(MapNode mapNode)
        {
            if (mapNode.IsBusy)
                return;

            switch (mapNode.DownloadState)
            {
                case MapDownloadState.Download:
                    _lastServicedMap = mapNode;
                    _packageManager.DownloadPackage(mapNode.Id);
                    break;
                case MapDownloadState.Refresh:
                    _lastServicedMap = mapNode;
                    _packageManager.DownloadPackage(mapNode.Id);
                    break;
                case MapDownloadState.Pause:
                    _lastServicedMap = mapNode;
                    _packageManager.PauseDownloadingPackage(mapNode.Id);
                    mapNode.DownloadState = MapDownloadState.Play;
                    break;
                case MapDownloadState.Play:
                    // This branch does not update _lastServicedMap. Status reports for this node
                    // are then found by searching MapNodes, unless the node is already the last
                    // serviced one.
                    if (mapNode.IsError)
                        _packageManager.DownloadPackage(mapNode.Id);
                    else
                        _packageManager.ContinueDownloadingPackage(mapNode.Id);

                    mapNode.DownloadState = MapDownloadState.Pause;
                    break;
                case MapDownloadState.Downloaded:
                    DeleteElement(mapNode);
                    // The state changes as soon as the delete is requested. The Removing and Ready
                    // statuses later update Info and IsDownloaded.
                    mapNode.DownloadState = MapDownloadState.Download;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void DeleteElement(MapNode mapNode)
        {
            _lastServicedMap = mapNode;
            _packageManager.DeletePackage(mapNode.Id);
        }

        private void RefreshCommands(MapNode mapNode)
        {
            // Every command set in this class is a Xamarin.Forms Command<MapNode>, which derives
            // from Command, so the cast succeeds for these nodes.
            if (mapNode.OnClickCommand != null)
            {
                ((Command)mapNode.OnClickCommand).ChangeCanExecute();
            }
        }
    }
}
