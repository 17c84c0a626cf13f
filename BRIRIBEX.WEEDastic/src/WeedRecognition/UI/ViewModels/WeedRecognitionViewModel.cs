using System;
using System.Linq;
using Chance.MvvmCross.Plugins.UserInteraction;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BRIRIBEX.WEEDastic.UI.ViewModels;
using BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross;
using BRIRIBEX.WEEDastic.Diagnostics;
using BRIRIBEX.WEEDastic.LocalizationMgmt;
using BRIRIBEX.WEEDastic.UI.Navigation;
using MvvmCross.Plugins.Messenger;
using BRIRIBEX.WEEDastic.SettingsMgmt;
using BRIRIBEX.WEEDastic.WeedRecognitionFeedback.ServiceClient;
using BRIRIBEX.WEEDastic.Persistence.ContextMgmt;
using System.Threading.Tasks;
using System.Linq.Expressions;
using BRIRIBEX.WEEDastic.Persistence.Repositories;
using MvvmCross.Core.ViewModels;
using BRIRIBEX.WEEDastic.WeedRecognition.Messages;
using BRIRIBEX.WEEDastic.Entities;
using BRIRIBEX.WEEDastic.Persistence;
using BRIRIBEX.WEEDastic.Entities.SpecificationFilters;
using BRIRIBEX.WEEDastic.FeedbackMgmt;
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.Services.ServiceClient;
using BRIRIBEX.WEEDastic.WeedRecognition;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using BRIRIBEX.WEEDastic.WeedInformation.UI.ViewModels;
using BRIRIBEX.WEEDastic.Properties;
using Xamarin.Forms;
using BRIRIBEX.WEEDastic.Environment;
using BRIRIBEX.WEEDastic.RecognitionFeedback.Dtos;
using BRIRIBEX.WEEDastic.Imaging;
using System.Runtime.Serialization.Json;
using BRIRIBEX.WEEDastic.AppAnalytics;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedRecognitionViewModel : BaseViewModelWithPropertyChangedNotification<List<WeedRecognitionParameter>>
    {
        private readonly IMvxJsonConverter _jsonConverter;
        private readonly IUserInteraction _userInteraction;
        private readonly IWeedInformationClient _weedInformationClient;
        private readonly IMvxMessenger _messenger;
        private readonly ILocalizationManager _localizationManager;
        private readonly ISettingsManager _settingsManager;
        private readonly IFeedbackManager _feedbackManager;
        private readonly IImageResizer _imageResizer;
        private readonly IWeedRecognitionFeedbackClient _weedRecognitionFeedbackClient;
        private readonly IPersistenceContextFactory _persistenceContextFactory;
        private readonly IJsonFileCache<WeedInformation.Dtos.WeedInformation> _weedInformationCache;

        private static Guid UnknownWeedGuid = new Guid("59898bd3-9e1b-436c-8285-2d8a335882f0");
        private static Guid NotInListGuid = new Guid("ed6d80e0-6a27-4dba-875d-45cd92ce3e67");

        private ObservableCollection<WeedRecognitionResultItem> _weedResults;
        private ObservableCollection<WeedItemBase> _weeds;
        private ObservableCollection<WeedItemBase>[] _cacheWeeds;
        private SearchInfo[] _cacheSearchInfo;
        private bool[] _sendUnknownFeedback;
        private bool[] _sendNotInListFeedback;

        private ICommand _selectedCommand;
        private ICommand _positiveFeedbackCommand;
        private ICommand _moreCommand;
        private ICommand _sendWeedUnknownCommand;
        private ICommand _sendWeedNotInListCommand;
        private ICommand _doneItemCommand;
        private ICommand _cancelCommand;
        private ICommand _zoomCommand;

        private MvxSubscriptionToken _recognitionResultsSubscriptionToken;

        private int _actualPositionWeedResults;

        private List<WeedItem> _catalogWeeds;
        private List<WeedRecognitionParameter> _weedRecognitionData;

        private bool _showIndicator;
        private bool _showIsDoneItem;
        private string _selectResultText;
        private readonly IDeviceService _deviceService;
        private string _searchText;
        private bool _showSearchBox;
        private ImageSource _actualThumbnailImageSource;
        private readonly IAppAnalyticsManager _appAnalyticsManager;

        public ObservableCollection<WeedRecognitionResultItem> WeedResults
        {
            get { return _weedResults; }
            set
            {
                if(Equals(value, _weedResults))
                {
                    return;
                }

                _weedResults = value;
                ShowIndicator = _weedResults != null && _weedResults.Count < 10 && _weedResults.Count > 1;
                ShowIsDoneItem = _weedResults != null && _weedResults.Count > 1;
                OnPropertyChanged();
            }
        }

        public ImageSource ActualThumbnailImageSource
        {
            get { return _actualThumbnailImageSource; }
            private set
            {
                if(object.Equals(value, _actualThumbnailImageSource))
                {
                    return;
                }

                _actualThumbnailImageSource = value;

                OnPropertyChanged();
            }
        }


        public ObservableCollection<WeedItemBase> Weeds
        {
            get { return _weeds; }
            set
            {
                _weeds = value;
                UpdateSelectResultText();
                OnPropertyChanged();
            }
        }

        public int ActualPositionWeedResults
        {
            get
            {
                return _actualPositionWeedResults;
            }
            set
            {
                if(_actualPositionWeedResults == value)
                {
                    return;
                }

                if(value >= WeedResults.Count || IsBusy)
                {
                    return;
                }

                IsBusy = true;

                _actualPositionWeedResults = value;

                OnPropertyChanged();
                OnPropertyChanged("ActualPositionInfo");

                OnUpdateActualWeeds();
                ActualThumbnailImageSource = WeedResults[_actualPositionWeedResults].ThumbnailImageSource;

                IsBusy = false;
            }
        }

        public string ActualPositionInfo
        {
            get { return string.Format("{0}/{1}", ActualPositionWeedResults + 1, WeedResults.Count); }
        }

        public string SelectResultText
        {
            get { return _selectResultText; }
            set
            {
                _selectResultText = value;
                OnPropertyChanged();
            }
        }

        public bool ShowSearchBox
        {
            get { return _showSearchBox; }
            set
            {
                _showSearchBox = value;
                OnPropertyChanged();
                _cacheSearchInfo[ActualPositionWeedResults].ShowSearchBox = _showSearchBox;
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if(_searchText == value)
                {
                    return;
                }

                _searchText = value;
                OnPropertyChanged();

                UpdateSearchWeeds(_searchText);
                _cacheSearchInfo[ActualPositionWeedResults].SearchText = _searchText;
            }
        }

        public bool ShowIndicator
        {
            get { return _showIndicator; }
            set
            {
                _showIndicator = value;
                OnPropertyChanged();
            }
        }

        public bool ShowIsDoneItem
        {
            get { return _showIsDoneItem; }
            set
            {
                _showIsDoneItem = value;
                OnPropertyChanged();
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new Command(() =>
                    {
                        if(_deviceService.OS == OsPlatforms.iOS)
                        {
                            return;
                        }

                        AskForClosingView();
                    }));
            }
        }

        public override bool CanNavigateBack
        {
            get
            {
                AskForClosingView();
                return false;
            }
        }

        private void UpdateSearchWeeds(string searchText)
        {
            if(string.IsNullOrWhiteSpace(searchText))
            {
                Weeds = _cacheWeeds[ActualPositionWeedResults];
                return;
            }

            var searchWeeds = new ObservableCollection<WeedItemBase>();
            var searchString = searchText.ToLower();

            foreach (var weedItem in _cacheWeeds[ActualPositionWeedResults])
            {
                if (weedItem.WeedItemSelection != WeedItemBase.WeedItemType.Weed)
                {
                    searchWeeds.Add(weedItem);
                    continue;
                }

                var weedModelItem = weedItem as WeedItem;
                if(weedModelItem == null) continue;

                if (weedModelItem.Name.ToLower().Contains(searchString) || weedModelItem.LatinName.ToLower().Contains(searchString))
                {
                    searchWeeds.Add(weedItem);
                }
            }
            Weeds = searchWeeds;
        }

        public async void AskForClosingView()
        {
            List<WeedItem> selectedWeeds = new List<WeedItem>();
            int unrecognizedCnt = 0;
            for(int weedResultIndex = 0; weedResultIndex < WeedResults.Count; weedResultIndex++)
            {
                if(IsItemUnrecognized(weedResultIndex))
                {
                    unrecognizedCnt++;
                    continue;
                }

                ObservableCollection<WeedItemBase> weedList = _cacheWeeds[weedResultIndex];

                if(weedList != null)
                {
                    foreach(WeedItem weed in weedList.Where(i => i is WeedItem))
                    {
                        if(weed.IsSelected)
                        {
                            selectedWeeds.Add(weed);
                            break;
                        }
                    }
                }
            }

            if(selectedWeeds.Count < WeedResults.Count - unrecognizedCnt)
            {
                var wantToClose = await _userInteraction.ConfirmAsync("AllWeedResultsDiscarded".TranslateUsing(_localizationManager),
                                                                      "Warning".TranslateUsing(_localizationManager),
                                                                      "Ok".TranslateUsing(_localizationManager),
                                                                      "Cancel".TranslateUsing(_localizationManager));

                if(!wantToClose)
                {
                    return;
                }
            }

            if(selectedWeeds.Any())
            {
                await StoreRecognizedAndConfirmedWeeds(selectedWeeds);
            }

            CloseScreen();
        }

        private void CloseScreen()
        {
            _recognitionResultsSubscriptionToken.Dispose();
            Weeds.Clear();
            _weedRecognitionData?.Clear();
            _weedResults?.Clear();
            _weeds?.Clear();
            _catalogWeeds?.Clear();
            CleanGarbageCollector();

            Close(this);
        }

        private void CleanGarbageCollector()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public ICommand DoneItemCommand
        {
            get
            {
                return _doneItemCommand ?? (_doneItemCommand = new Command(async () =>
                    {
                        _appAnalyticsManager.TrackEvent(TrackedByAdjustEvents.ResultConfirmation);

                        List<WeedItem> selectedWeeds = new List<WeedItem>();
                        bool isActualPositionSelected = false;
                        int firstNotSelectedWeedListIndex = -1;

                        int buttonAnswerCount = 0;
                        bool hasToSendRecognitionFeedback;

                        for(int i = 0; i < WeedResults.Count; i++)
                        {
                            ObservableCollection<WeedItemBase> weedList = _cacheWeeds[i];

                        if (weedList == null)
                        {
                            if (firstNotSelectedWeedListIndex < 0)
                            {
                                firstNotSelectedWeedListIndex = i;
                            }
                            continue;
                        }

                            hasToSendRecognitionFeedback = false;
                            if (_sendUnknownFeedback[i])
                            {
                                hasToSendRecognitionFeedback = true;
                                buttonAnswerCount++;
                            }
                            if (_sendNotInListFeedback[i])
                            {
                                hasToSendRecognitionFeedback = true;
                                buttonAnswerCount++;
                            }

                            if(!hasToSendRecognitionFeedback)
                            {
                                foreach(WeedItem weed in weedList.Where(item => item is WeedItem))
                                {
                                    if(weed.IsSelected)
                                    {
                                        hasToSendRecognitionFeedback = true;
                                        selectedWeeds.Add(weed);
                                        break;
                                    }
                                }
                            }

                            if(!hasToSendRecognitionFeedback && firstNotSelectedWeedListIndex < 0)
                            {
                                firstNotSelectedWeedListIndex = i;
                            }

                            if(hasToSendRecognitionFeedback && i == ActualPositionWeedResults)
                            {
                                isActualPositionSelected = true;
                        }
                        }
                    
                        if(WeedResults.Count != selectedWeeds.Count + buttonAnswerCount)
                        {
                            if(WeedResults.Count == 1) //not all weed results are selected and information page is not shown issue, issue #22088:
                            {
                                return;
                            }

                            if(firstNotSelectedWeedListIndex >= 0)
                            {
                                await _userInteraction.AlertAsync("NotAllWeedsAreSelectedWarning".TranslateUsing(_localizationManager),
                                                                  "AllResults".TranslateUsing(_localizationManager),
                                                                  "Ok".TranslateUsing(_localizationManager));

                                if(!isActualPositionSelected){
                                    return;
                                }

                                ActualPositionWeedResults = firstNotSelectedWeedListIndex;
                                return;
                            }
                        }

                        IsBusy = true;

                        foreach(WeedItem selectedWeed in selectedWeeds)
                        {
                            CapturedImage capturedImage = TryGetCapturedImage(selectedWeed.PhotoId);
                            if(capturedImage != null)
                            {
                                UpdateCapturedImage(capturedImage,
                                    selectedWeed.LatinName,
                                    selectedWeed.Name,
                                    selectedWeed.ProductRecommendationUrls != null ? _jsonConverter.SerializeObject(selectedWeed.ProductRecommendationUrls) : null,
                                    selectedWeed.Description,
                                    selectedWeed.Probability);
                            }
                            else
                            {
                                Trace.TraceInformation("Recognition result can't reach captured image.");
                            }
                        }

                        _messenger.Publish(new RecognitionSelectionMessage(this));

                        await SendRecognitionFeedbackRequestForAllResults();

                        ShowRootViewModel();
                    }));
            }
        }

        private bool IsItemUnrecognized(int index)
        {
            return WeedResults[index].OriginalRequestResponse.WeedRecognitionResponse.StatusCode != (int)WeedRecognitionResultStatusCodes.Ok;
        }

        private async Task StoreRecognizedAndConfirmedWeeds(List<WeedItem> selectedWeeds)
        {
            IsBusy = true;

            foreach (WeedItem selectedWeed in selectedWeeds)
            {
                CapturedImage capturedImage = TryGetCapturedImage(selectedWeed.PhotoId);
                if (capturedImage != null)
                {
                    UpdateCapturedImage(capturedImage, 
                        selectedWeed.LatinName, 
                        selectedWeed.Name,
                        selectedWeed.ProductRecommendationUrls != null ? _jsonConverter.SerializeObject(selectedWeed.ProductRecommendationUrls) : null,
                        selectedWeed.Description, 
                        selectedWeed.Probability);

                    RemoveRecognitionResultDataFromDatabase(capturedImage.Id);
                    RemoveRecognitionRequestDataFromDatabase(capturedImage.Id);
                }
                else
                {
                    Trace.TraceInformation("Recognition result can't reach captured image.");
                }
            }

            _messenger.Publish(new RecognitionSelectionMessage(this));

            await SendRecognitionFeedbackRequestForAllResults();
        }

        /// <summary>
        /// Command for the selection of one AnalysisResult out of the list. This will open a detailled informations page for the selected weed.
        /// </summary>
        public ICommand SelectedCommand
        {
            get
            {
                return _selectedCommand ?? (_selectedCommand = new Command<WeedItemBase>(weedItem =>
                    {
                        if(IsBusy)
                        {
                            return;
                        }
                        WeedItem itemWeed = weedItem as WeedItem; 
                        if (itemWeed == null)
                        {
                            return;
                        }
                        IsBusy = true;

                        WeedRecognitionResult weedResult = new WeedRecognitionResult
                        {
                            Probability = itemWeed.Probability,
                            WeedId = itemWeed.WeedId
                        };

                        WeedInformationResponse weedInformationResponse = itemWeed.OriginalResponse != null ? 
                            new WeedInformationResponse {Weeds = new[] { itemWeed.OriginalResponse }} : 
                            _weedRecognitionData[ActualPositionWeedResults].WeedInformationResponse;
                        var item = new WeedInformationParameter(weedInformationResponse, _weedRecognitionData[ActualPositionWeedResults].WeedRecognitionRequest, weedResult,
                                                                MatchResultDef.Match);
                        this.AsParameterizedViewModel().ShowViewModel<WeedInformationViewModel, WeedInformationParameter>(item);
                        IsBusy = false;
                    }));
            }
        }

        /// <summary>
        /// Command for the positive feedback binding. Will processed a method to get the feedback.
        /// </summary>
        public ICommand PositiveFeedbackCommand
        {
            get
            {
                return _positiveFeedbackCommand ?? (_positiveFeedbackCommand = new Command<WeedItemBase>(param =>
                    {
                        if((!(param is WeedItem)) && (!(param is WeedItemButton))) return;

                        bool isSelected = param.IsSelected;

                        foreach(WeedItemBase item in Weeds)
                        {
                            item.IsSelected = false;
                            _sendNotInListFeedback[_actualPositionWeedResults] = false;
                            _sendUnknownFeedback[_actualPositionWeedResults] = false;
                        }

                        if(param is WeedItemButton)
                        {
                            WeedItemButton weedButton = param as WeedItemButton;
                            if(weedButton.WeedItemButtonSelection == WeedItemButton.WeedItemButtonType.NotInList)
                            {
                                _sendNotInListFeedback[_actualPositionWeedResults] = isSelected;
                            }
                            if(weedButton.WeedItemButtonSelection == WeedItemButton.WeedItemButtonType.Unknown)
                            {
                                _sendUnknownFeedback[_actualPositionWeedResults] = isSelected;
                            }
                            if(weedButton.WeedItemButtonSelection == WeedItemButton.WeedItemButtonType.Other)
                            {
                                weedButton.IsSelected = true;
                            }
                        }

                        param.IsSelected = isSelected;
                        ShowIsDoneItem = isSelected;
                    }));
            }
        }

        /// <summary>
        /// Process the request to send the recognition feedback for all results items.
        /// </summary>
        private async Task SendRecognitionFeedbackRequestForAllResults()
        {
            try
            {
                int i = 0;
                while (i < WeedResults.Count)
                {
                    if (_cacheWeeds[i] == null)
                    {
                        await SendRecognitionFeedbackRequest(i, Guid.Empty, RecognitionFeedbackType.Undefined,
                            WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                        
                        ++i;
                        continue;
                    }

                    WeedItem selectedWeed = null;
                    foreach (WeedItemBase item in _cacheWeeds[i])
                    {
                        WeedItem weedItem = item as WeedItem;
                        if (weedItem != null && weedItem.IsSelected)
                        {
                            selectedWeed = weedItem;
                            break;
                        }
                    }

                    if (selectedWeed == null)
                    {
                        if (_sendUnknownFeedback[i])
                        {
                            await SendRecognitionFeedbackRequest(i, UnknownWeedGuid, RecognitionFeedbackType.SelectedFromAll,
                                WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                        }
                        else if (_sendNotInListFeedback[i])
                        {
                            await SendRecognitionFeedbackRequest(i, NotInListGuid, RecognitionFeedbackType.SelectedFromAll,
                                WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                        }
                        else
                        {
                            await SendRecognitionFeedbackRequest(i, Guid.Empty, RecognitionFeedbackType.Undefined,
                                WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                        }
                    }
                    else
                    {
                        if (!selectedWeed.IsSuggested)
                        {
                            await SendRecognitionFeedbackRequest(i, selectedWeed.WeedId, RecognitionFeedbackType.SelectedFromAll, WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                        }
                        else
                        {
                            bool notSuggestedIsAvailable = false;
                            for (int ai = _cacheWeeds[i].Count - 1; ai > 0; ai--)
                            {
                                WeedItem weedItem = _cacheWeeds[i][ai] as WeedItem;
                                if (weedItem != null && weedItem.IsSuggested == false)
                                {
                                    notSuggestedIsAvailable = true;
                                    break;
                                }
                            }
                            
                            if (notSuggestedIsAvailable)
                            {
                                await SendRecognitionFeedbackRequest(i, selectedWeed.WeedId, RecognitionFeedbackType.SelectedFromListAfterAll,
                                    WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                            }
                            else
                            {
                                await SendRecognitionFeedbackRequest(i, selectedWeed.WeedId, RecognitionFeedbackType.SeletedFromList,
                                    WeedResults[i].OriginalRequestResponse.WeedRecognitionResponse.Results);
                            }
                        }
                    }
                    ++i;
                    selectedWeed = null;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceInformation("Send feedback exception:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Does the request for the recognition streed feedback.
        /// </summary>
        /// <param name="weedId"></param>
        private async Task SendRecognitionFeedbackRequest(int resultIndex, Guid weedId, RecognitionFeedbackType feedbackType, WeedRecognitionResult[] recognitionResults = null)
        {
            var recognitionFeedbackRequest = new RecognitionFeedbackRequest
            {
                ImageId = _weedResults[resultIndex].OriginalRequestResponse.WeedRecognitionRequest.ImageId,
                WeedId = weedId,
                UserId = _weedResults[resultIndex].OriginalRequestResponse.WeedRecognitionRequest.UserId,
                RecognitionResults = recognitionResults,
                FeedbackType = feedbackType
            };
            await _weedRecognitionFeedbackClient.SubmitRecognitionFeedbackAsync(recognitionFeedbackRequest);
        }

        /// <summary>
        /// Command for load all the weed catalog and show it in the weed list. After success this method show the catalog with the weed results.
        /// </summary>
        public ICommand MoreCommand
        {
            get
            {
                return _moreCommand ?? (_moreCommand = new Command(async () =>
                    {
                        ObservableCollection<WeedItemBase> weedsWithCatalog = new ObservableCollection<WeedItemBase>();
                        IsBusy = true;
                        await Task.Run(async () =>
                            {
                                foreach(WeedItemBase weedItem in Weeds)
                                {
                                    weedsWithCatalog.Add(weedItem);
                                }

                                // Update suggested weeds lable
                                
                                List<WeedItem> recommendedWeeds = new List<WeedItem>();

                                foreach(WeedItemBase weedItemBase in weedsWithCatalog)
                                {
                                    WeedItem weedItem = weedItemBase as WeedItem;
                                    if(weedItem != null)
                                    {
                                        weedItem.ShowSuggestedItem = true;
                                        recommendedWeeds.Add(weedItem);
                                    }
                                }

                                weedsWithCatalog.Insert(0, new WeedItemTitle () {Title = "Suggestions".TranslateUsing(_localizationManager)});
                                weedsWithCatalog.RemoveAt(weedsWithCatalog.Count - 1);
                                weedsWithCatalog.Add(new WeedItemTitle () {Title = "WeedCatalog".TranslateUsing(_localizationManager)});

                                WeedRecognitionResultItem weedResult = WeedResults[ActualPositionWeedResults];

                                List<WeedItem> weeds = await LoadData();
                                if(weeds != null)
                                {
                                    foreach(WeedItem weed in weeds)
                                    {
                                        if(!recommendedWeeds.Any(weedItem => weedItem.WeedId == weed.WeedId))
                                        {
                                            weed.Probability = -1;
                                            weedsWithCatalog.Add(weed.CloneOrigin(weedResult.OriginalRequestResponse.WeedRecognitionRequest.ImageId, weedResult.CapturedAt, PositiveFeedbackCommand));
                                        }
                                    }
                                }
                            
                                weedsWithCatalog.Add(new WeedItemTitle() { Title = "WeedNotFound".TranslateUsing(_localizationManager) });

                                weedsWithCatalog.Add(new WeedItemButton(PositiveFeedbackCommand)
                                    {
                                        Title = "WeedNotInList".TranslateUsing(_localizationManager),
                                        WeedItemButtonSelection = WeedItemButton.WeedItemButtonType.NotInList,
                                        IsSelected = false
                                    });

                                weedsWithCatalog.Add(new WeedItemButton(PositiveFeedbackCommand)
                                {
                                    Title = "WeedUnknown".TranslateUsing(_localizationManager),
                                    WeedItemButtonSelection = WeedItemButton.WeedItemButtonType.Unknown,
                                    IsSelected = false
                                });

                                _cacheWeeds[ActualPositionWeedResults] = weedsWithCatalog;
                            });
                        
                        ShowSearchBox = true;

                        Weeds = weedsWithCatalog;
                        IsBusy = false;
                    }));
            }
        }

        public WeedRecognitionViewModel(IMvxJsonConverter jsonConverter,
                                        [NotNull] IUserInteraction userInteraction,
                                        [NotNull] IWeedInformationClient weedInformationClient,
                                        [NotNull] IMvxMessenger messenger,
                                        [NotNull] ILocalizationManager localizationManager,
                                        [NotNull] ISettingsManager settingsManager,
                                        [NotNull] IFeedbackManager feedbackManager,
                                        [NotNull] IWeedRecognitionFeedbackClient weedRecognitionFeedbackClient,
                                        [NotNull] IPersistenceContextFactory persistenceContextFactory,
                                        [NotNull] INavigationControllerRegistry navigationControllerRegistry,
                                        [NotNull] IJsonFileCache<WeedInformation.Dtos.WeedInformation> weedInformationCache,
                                        [NotNull] IImageResizer imageResizer,
                                        [NotNull] IDeviceService deviceService,
                                        [NotNull] IAppAnalyticsManager appAnalyticsManager) : base(jsonConverter, navigationControllerRegistry)
        {
            if(jsonConverter == null)
            {
                throw new ArgumentNullException("jsonConverter", @"JSON converter must not be NULL.");
            }

            if(userInteraction == null)
            {
                throw new ArgumentNullException("userInteraction", @"User interaction must not be NULL.");
            }

            if(weedInformationClient == null)
            {
                throw new ArgumentNullException("weedInformationClient", @"Weed information client must not be NULL.");
            }

            if(messenger == null)
            {
                throw new ArgumentNullException("messenger", @"Messenger must not be NULL.");
            }

            if(localizationManager == null)
            {
                throw new ArgumentNullException("localizationManager", @"Localization manager must not be NULL.");
            }

            if(settingsManager == null)
            {
                throw new ArgumentNullException("settingsManager", @"Settings manager must not be NULL.");
            }

            if(feedbackManager == null)
            {
                throw new ArgumentNullException("feedbackManager", @"Feedback manager must not be NULL.");
            }

            if (weedRecognitionFeedbackClient == null)
            {
                throw new ArgumentNullException("weedRecognitionFeedbackClient", @"Weed Recognition Feedback Client must not be NULL.");
            }

            if (persistenceContextFactory == null)
            {
                throw new ArgumentNullException("persistenceContextFactory", @"Persistance Factory must not be NULL.");
            }

            if(weedInformationCache == null)
            {
                throw new ArgumentNullException("weedInformationCache", @"Weed information cache must not be NULL.");
            }

            if(imageResizer == null)
            {
                throw new ArgumentNullException("imageResizer", @"Image resizer must not be NULL.");
            }

            if(deviceService == null)
            {
                throw new ArgumentNullException("deviceService", @"Device service must not be NULL.");
            }

            if(appAnalyticsManager == null)
            {
                throw new ArgumentNullException("appAnalyticsManager", @"App annalytics must not be NULL.");
            }

            _jsonConverter = jsonConverter;
            _userInteraction = userInteraction;
            _weedInformationClient = weedInformationClient;
            _messenger = messenger;
            _localizationManager = localizationManager;
            _settingsManager = settingsManager;
            _feedbackManager = feedbackManager;
            _weedRecognitionFeedbackClient = weedRecognitionFeedbackClient;
            _persistenceContextFactory = persistenceContextFactory;

            _weedInformationCache = weedInformationCache;
            _imageResizer = imageResizer;
            _deviceService = deviceService;
            _appAnalyticsManager = appAnalyticsManager;
            ShowIsDoneItem = false;
            _actualPositionWeedResults = -1;

            _recognitionResultsSubscriptionToken = _messenger.Subscribe<RecognitionResultsMessage>(recognitionResultsMessage =>
                {
                    if(recognitionResultsMessage.WeedId != Guid.Empty)
                    {
                        WeedItemBase selectedWeed = Weeds.FirstOrDefault(item =>
                            {
                                if(item is WeedItem)
                                {
                                    WeedItem weedItem = item as WeedItem;
                                    if(weedItem.WeedId == recognitionResultsMessage.WeedId)
                                    {
                                        return true;
                                    }
                                }
                                ShowIsDoneItem = false;
                                return false;
                            });

                        if (selectedWeed != null)
                        {
                            selectedWeed.IsSelected = true;
                            ShowIsDoneItem = true;
                            PositiveFeedbackCommand.Execute(selectedWeed);
                        }
                    }
                });
        }

        /// <summary>
        /// Initial method that is called by the MvvmCross framework. Used for the Initialization of the ViewModel. Get the recognition results message and process them.
        /// </summary>
        protected override void RealInit([NotNull] List<WeedRecognitionParameter> parameter)
        {
            if(parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            _weedRecognitionData = new List<WeedRecognitionParameter>(parameter);
            try
            {
                ObservableCollection<WeedRecognitionResultItem> newWeedRecognitionResultItems = new ObservableCollection<WeedRecognitionResultItem>();
                using(var persistenceContext = _persistenceContextFactory.Create())
                {
                    IRepository<HiResImage> hiResImageRepository = persistenceContext.CreateRepositoryFor<HiResImage>();
                    foreach(WeedRecognitionParameter weedRecognitionParameter in parameter)
                    {
                        HiResImage imageData = hiResImageRepository.Load(new HiResImageByIdFilter(weedRecognitionParameter.WeedRecognitionRequest.ImageId)).Single();
                        WeedRecognitionResultItem newWeedResult = new WeedRecognitionResultItem(weedRecognitionParameter, _localizationManager, imageData);
                        newWeedRecognitionResultItems.Add(newWeedResult);
                    }
                }

                WeedResults = newWeedRecognitionResultItems;
                _cacheWeeds = new ObservableCollection<WeedItemBase>[WeedResults.Count];
                _cacheSearchInfo = new SearchInfo[WeedResults.Count];
                _sendUnknownFeedback = new bool[WeedResults.Count];
                _sendNotInListFeedback = new bool[WeedResults.Count];
                ActualPositionWeedResults = 0;

                parameter.Clear();
                parameter = null;
                CleanGarbageCollector();
            }
            catch(Exception ex)
            {
#if DEBUG
                Trace.TraceError(ex.ToString());
#endif
                throw;
            }
        }

        /// <summary>
        /// Process the items to show in the recognition page.
        /// All of them need that are assigned the command to get the push.
        /// </summary>
        private async void OnUpdateActualWeeds()
        {
            if (_cacheWeeds[ActualPositionWeedResults] != null)
            {
                Weeds = _cacheWeeds[ActualPositionWeedResults];
                
                ShowIsDoneItem = false;
                foreach (WeedItemBase item in Weeds)
                {
                    var weedItem = item as WeedItem;
                    if (weedItem != null)
                    {
                        if (weedItem.IsSelected)
                        {
                            ShowIsDoneItem = true;
                            break;
                        }
                    }
                }

                SearchText = _cacheSearchInfo[ActualPositionWeedResults].SearchText;
                ShowSearchBox = _cacheSearchInfo[ActualPositionWeedResults].ShowSearchBox;

                return;
            }

            var weeds = new ObservableCollection<WeedItemBase>();
            WeedRecognitionResultItem weedResult = WeedResults[ActualPositionWeedResults];
            if(weedResult.OriginalRequestResponse.WeedRecognitionResponse.StatusCode == (int)WeedRecognitionResultStatusCodes.Ok)
            {
                if (weedResult.OriginalRequestResponse.WeedInformationResponse.Weeds == null)
                {
                    IEnumerable<Guid> weedIds = weedResult.OriginalRequestResponse.WeedRecognitionResponse.Results.ToList().Select(x => x.WeedId);
                    weedResult.OriginalRequestResponse.WeedInformationResponse.Weeds = GetWeedInformationResponseFromCache(weedIds.ToList());
                }
                
                foreach(WeedRecognitionResult weedRecognitionResult in weedResult.OriginalRequestResponse.WeedRecognitionResponse.Results)
                {
                    weeds.Add(CreateWeedItemFromResponse(weedRecognitionResult, weedResult));
                }

                weeds.Add(new WeedItemButton(MoreCommand)
                    {
                        Title = "More".TranslateUsing(_localizationManager),
                        IsSelected = true,
                        WeedItemButtonSelection = WeedItemButton.WeedItemButtonType.Other
                    });
            }
            else
            {
                weeds.Add(new WeedItemUnrecognizedInformation());

                weeds.Add(new WeedItemButton(PositiveFeedbackCommand)
                    {
                        Title = "WeedNotInList".TranslateUsing(_localizationManager),
                        WeedItemButtonSelection = WeedItemButton.WeedItemButtonType.NotInList,
                        IsSelected = false
                    });

                weeds.Add(new WeedItemButton(PositiveFeedbackCommand)
                    {
                        Title = "WeedUnknown".TranslateUsing(_localizationManager),
                        WeedItemButtonSelection = WeedItemButton.WeedItemButtonType.Unknown,
                        IsSelected = false
                    });
            }

            Weeds = weeds;
            ShowIsDoneItem = false;
            
            _cacheWeeds[ActualPositionWeedResults] = Weeds;
            _cacheSearchInfo[ActualPositionWeedResults] = new SearchInfo();

            SearchText = _cacheSearchInfo[ActualPositionWeedResults].SearchText;
            ShowSearchBox = _cacheSearchInfo[ActualPositionWeedResults].ShowSearchBox;
        }

        /// <summary>
        /// Create and transform the result items for the recognition page to a list.
        /// </summary>
        /// <param name="weedRecognitionResult"></param>
        /// <param name="weedRecognitionResultItem"></param>
        /// <returns></returns>
        private WeedItemBase CreateWeedItemFromResponse(WeedRecognitionResult weedRecognitionResult, WeedRecognitionResultItem weedRecognitionResultItem)
        {
            WeedItem weedItem = new WeedItem(weedRecognitionResult, weedRecognitionResultItem.OriginalRequestResponse.WeedRecognitionRequest.ImageId, weedRecognitionResultItem.CapturedAt, PositiveFeedbackCommand);

            WeedInformation.Dtos.WeedInformation weed= weedRecognitionResultItem.OriginalRequestResponse.WeedInformationResponse.Weeds?.
                                                     FirstOrDefault(w => w != null && w.Id.Equals(weedItem.WeedId));
            
            WeedImage image = weed?.Thumbnails?.FirstOrDefault(t => t?.SizeCategory == WeedImageSizeCategories.Thumbnail) ?? weed?.Thumbnails?.FirstOrDefault();

            byte[] imageData = image?.Image;
            
            ImageSource thumbnail = null;
            if(imageData != null)
            {
                thumbnail = ProcessBytesToImageSource(imageData);
            }

            if(weed != null)
            {
                weedItem.LocalizeWeedItem(weed.Name, weed.LatinName, weed.Description, weed.ProductRecommendationUrls, thumbnail);
            }

            weedItem.IsSuggested = true;
            return weedItem;
        }

        private void UpdateSelectResultText()
        {
            if(Weeds.Any(i => i is WeedItemUnrecognizedInformation))
            {
                SelectResultText = String.Empty;
                return;
            }

            SelectResultText = _localizationManager.GetLocalizedString("SelectResult");
        }

        private WeedInformation.Dtos.WeedInformation[] GetWeedInformationResponseFromCache(List<Guid> weedIds)
        {
            var cachedWeeds = _weedInformationCache.ReadFromCacheByIds(weedIds);
            if (cachedWeeds.Count < weedIds.Count())
            {
                Trace.TraceInformation("Couldn't retrive some cached weeds. Possibly data was lost.");
            }
            return cachedWeeds.ToArray();
        }

        [Obsolete("Please update this method. Now cache might constains only few weeds, so we need to update cache even when 'cachedWeeds.Count > 0' is true")]
        internal async Task<List<WeedItem>> LoadData()
        {
            if(_catalogWeeds != null)
            {
                return _catalogWeeds;
            }

            _catalogWeeds = new List<WeedItem>();
            
            IsBusy = true;
            try
            {
                try
                {
                    var allWeeds = new List<WeedInformation.Dtos.WeedInformation>().ToArray();
                    bool useCache = false;
                    if (_settingsManager.FullWeedCatalogueCacheDate.AddDays(7) > DateTime.Now)
                    {
                        var cachedWeeds = new List<WeedInformation.Dtos.WeedInformation>();
                        if (_weedInformationCache.InMemoryWeeds != null && _weedInformationCache.InMemoryWeeds.Length != 0)
                        {
                            cachedWeeds = _weedInformationCache.InMemoryWeeds.ToList();
                        }
                        else
                        {
                            cachedWeeds = await _weedInformationCache.ReadAllFromCache();
                        }
                        if (cachedWeeds == null)
                        {
                            cachedWeeds = new List<WeedInformation.Dtos.WeedInformation>();
                        }
                        allWeeds = cachedWeeds.ToArray();
                    }
                    if (allWeeds.Any())
                    {
                        useCache = true;
                    }
                    else
                    {
                        allWeeds = await LoadAllWeedsFromWeedDbAndUpdateCacheDateInSettingsAsync(_settingsManager, _weedInformationClient);
                    }

                    await _weedInformationCache.LocalizeAllWeedsAsync(allWeeds, _settingsManager, useCache);

                    WeedRecognitionResultItem weedResult = WeedResults[ActualPositionWeedResults];
                    _catalogWeeds = allWeeds.Where(w => !string.IsNullOrEmpty(w.Language))
                        .Select(w => new WeedItem(PositiveFeedbackCommand)
                            {
                                WeedId = w.Id,
                                Name = w.Name,
                                LatinName = w.LatinName,
                                Description = w.Description,
                                ProductRecommendationUrls = w.ProductRecommendationUrls,
                                Probability = 0,
                                PhotoId = weedResult.OriginalRequestResponse.WeedRecognitionRequest.ImageId,
                                CapturedAt = weedResult.CapturedAt,
                                OriginalResponse = w,
                                ThumbnailImageSource = GetSmallThumbnail(w.Thumbnails)
                            })
                        .OrderBy(w => w.Name).ToList();
                }
                catch(Exception ex)
                {
                    Trace.TraceError(ex.ToString());

                    _userInteraction.Alert("CouldNotShowListOfAllWeeds".TranslateUsing(_localizationManager),
                                           () => Close(this),
                                           "AllResults".TranslateUsing(_localizationManager),
                                           "OK");

                    _catalogWeeds = null;
                }
            }
            finally
            {
                IsBusy = false;
            }

            return _catalogWeeds;
        }

        internal static async Task LocalizeAllWeedsAsync(WeedInformation.Dtos.WeedInformation[] allWeeds, ISettingsManager settingsManager, bool useCache, IJsonFileCache<WeedInformation.Dtos.WeedInformation> weedInformationCache)
        {
            string currentRegionLanguage = settingsManager.CurrentLanguage.Name;
            foreach (var weed in allWeeds)
            {
                try
                {
                    if (string.IsNullOrEmpty(weed.Language))
                    {
                        weed.Language = "DE";
                    }
                    if (string.IsNullOrEmpty(currentRegionLanguage) || weed.Language?.ToUpper() == currentRegionLanguage)
                    {
                        if (!useCache)
                        {
                            weed.DateCached = DateTime.Now;
                            await weedInformationCache.WriteToFile(weed.Id.ToString(), weed);
                        }

                        continue;
                    }

                    var localizedInfo = weed.LocalizedData.Find(t => t.Language.IsSameLanguageAs(currentRegionLanguage));
                    if (localizedInfo == null)
                    {
                        weed.Language = string.Empty;
                        continue;
                    }
                    weed.EppoCode = localizedInfo.EppoCode;
                    weed.LatinName = localizedInfo.LatinName;
                    weed.Name = localizedInfo.Name;
                    weed.Description = localizedInfo.Description;
                    weed.Language = localizedInfo.Language;
                    weed.ProductRecommendationUrls = localizedInfo.ProductRecommendationUrls;
                    weed.DateCached = DateTime.Now;

                    if (!useCache)
                    {
                        await weedInformationCache.WriteToFile(weed.Id.ToString(), weed);
                    }
                }
                catch (Exception)
                {
                    Trace.TraceInformation("Localized info was not found for current language or localized info array not loaded for the given weed " + weed.EppoCode);
                }
            }
        }

        internal static async Task<WeedInformation.Dtos.WeedInformation[]> LoadAllWeedsFromWeedDbAndUpdateCacheDateInSettingsAsync(ISettingsManager settingsManager, IWeedInformationClient weedInformationClient)
        {
            var weedInformationRequest = new WeedInformationRequestV2
            {
                WeedIds = null,
                CountryCode = settingsManager.CurrentLanguage.Name.ToCanonicalLanguageCode()
            };
            var weedDbResponse = await weedInformationClient.GetInformationAsync(weedInformationRequest);

            settingsManager.FullWeedCatalogueCacheDate = DateTime.Now;
            await settingsManager.SaveAsync();

            return weedDbResponse.Weeds;
        }

        /// <summary>
        /// Remove a result data from the database.
        /// </summary>
        /// <param name="capturedImageId"></param>
        internal void RemoveRecognitionResultDataFromDatabase(Guid capturedImageId)
        {
            using(var persistenceContext = _persistenceContextFactory.Create())
            {
                IRepository<RecognitionResultsData> repository = persistenceContext.CreateRepositoryFor<RecognitionResultsData>();

                foreach(RecognitionResultsData recognitionResult in repository.Load(x => x.ImageId == capturedImageId))
                {
                    repository.RemoveById(recognitionResult.Id);
                }
            }
        }

        /// <summary>
        /// Remove the recognition request data from the database
        /// </summary>
        /// <param name="capturedImageId"></param>
        private void RemoveRecognitionRequestDataFromDatabase(Guid capturedImageId)
        {
            using(var persistenceContext = _persistenceContextFactory.Create())
            {
                IRepository<RecognitionRequestData> repository = persistenceContext.CreateRepositoryFor<RecognitionRequestData>();
                IEnumerable<RecognitionRequestData> recognitionReqs = repository.Load(x => x.ImageId == capturedImageId);
                if(recognitionReqs == null)
                {
                    return;
                }

                foreach(RecognitionRequestData recognitionRequestData in recognitionReqs)
                {
                    repository.RemoveById(recognitionRequestData.Id);
                }
            }
        }

        private ImageSource ProcessBytesToImageSource(byte[] imageBytes)
        {
            return _imageResizer.ResizeRawImageAsync(imageBytes, 80, 80).Result.ToImageSource();
        }

        private ImageSource GetSmallThumbnail(WeedImage[] thumbnails)
        {
            WeedImage thumbnail = thumbnails?.FirstOrDefault();
            if (thumbnail != null)
            {
                return ProcessBytesToImageSource(thumbnail.Image);
            }
            return null;
        }
        
        internal CapturedImage TryGetCapturedImage(Guid imageId)
        {
            using(var persistenceContext = _persistenceContextFactory.Create())
            {
                IRepository<CapturedImage> repository = persistenceContext.CreateRepositoryFor<CapturedImage>();
                return repository.Load(image => image.HiResImageId == imageId).FirstOrDefault();
            }
        }

        internal void UpdateCapturedImage(CapturedImage capturedImageToUpdate, string latinName, string localName, string serializedProductRecommendationUrls, string plantDescription, double probability)
        {
            using(var persistenceContext = _persistenceContextFactory.Create())
            {
                var capturedImageRepository = persistenceContext.CreateRepositoryFor<CapturedImage>();

                capturedImageToUpdate.PlantLatinName = latinName;
                capturedImageToUpdate.PlantLocalName = localName;
                capturedImageToUpdate.PlantDescription = plantDescription;
                capturedImageToUpdate.SerializedProductRecommendationUrls = serializedProductRecommendationUrls;
                capturedImageToUpdate.State = CapturedImageStates.Recognized;
                capturedImageToUpdate.Probability = probability;
                capturedImageRepository.Update(capturedImageToUpdate);
            }
        }
    }
}
