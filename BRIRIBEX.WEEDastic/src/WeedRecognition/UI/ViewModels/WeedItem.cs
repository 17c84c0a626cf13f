/*
 * List entry for one recognized weed. The recognition-result constructor fills in the ids,
 * probability and capture time, with "n/a." placeholder texts that LocalizeWeedItem later
 * replaces. CloneOrigin copies an entry for another photo. SelectedCommand toggles IsSelected and
 * hands the item to the feedback command that the parent supplied.
 */
using BRIRIBEX.WEEDastic.WeedInformation.Dtos;
using BRIRIBEX.WEEDastic.WeedRecognition.Dtos;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace BRIRIBEX.WEEDastic.WeedRecognition.UI.ViewModels
{
    public class WeedItem : WeedItemBase
    {
        private readonly ICommand _feedbackCommand;

        /// <summary>
        /// Sets only the item type and the command, and every other property keeps its default.
        /// CloneOrigin uses this constructor and then fills the rest.
        /// </summary>
        public WeedItem(ICommand feedbackCommand)
        {
            WeedItemSelection = WeedItemType.Weed;
            _feedbackCommand = feedbackCommand;
        }

        /// <summary>
        /// A null weedRecognitionResult throws NullReferenceException when Probability is read.
        /// </summary>
        public WeedItem(WeedRecognitionResult weedRecognitionResult, Guid photoId, string capturedAt, ICommand feedbackCommand)
        {
            WeedItemSelection = WeedItemType.Weed;
            PhotoId = photoId;
            CapturedAt = capturedAt;
            _feedbackCommand = feedbackCommand;

            Probability = weedRecognitionResult.Probability;
            WeedId = weedRecognitionResult.WeedId;
            //Setup preliminary values.
            //They will be updated when weed information will arrive.
            Name = "n/a.";
            LatinName = "n/a.";
            Description = "n/a.";
        }

        /// <summary>
        /// Overwrites all five values, including with nulls. The list and the image source are
        /// stored by reference.
        /// </summary>
        public void LocalizeWeedItem(string name, string latinName, string description, List<ProductRecommendationUrl> productRecommendationUrls, ImageSource thumbnailImageSource)
        {
            Name = name;
            LatinName = latinName;
            Description = description;
            ProductRecommendationUrls = productRecommendationUrls;
            ThumbnailImageSource = thumbnailImageSource;

        }

        /// <summary>
        /// PhotoId, CapturedAt and the command come from the arguments, and the rest is copied from
        /// this item. IsSuggested, ShowSuggestedItem and IsSelected are not copied, so they start
        /// at their defaults. The list, image source and OriginalResponse references are shared
        /// with the source item.
        /// </summary>
        public WeedItem CloneOrigin(Guid photoId, string capturedAt, ICommand feedbackCommand)
        {
            return new WeedItem(feedbackCommand)
            {
                PhotoId = photoId,
                WeedId = WeedId,
                Name = Name,
                LatinName = LatinName,
                Description = Description,
                CapturedAt = capturedAt,
                ProductRecommendationUrls = ProductRecommendationUrls,
                Probability = Probability,
                ThumbnailImageSource = ThumbnailImageSource,
                OriginalResponse = OriginalResponse
            };
        }

        public Guid PhotoId { get; set; }

        public Guid WeedId { get; set; }

        public string Name { get; set; }

        public string LatinName { get; set; }

        public string Description { get; set; }

        public List<ProductRecommendationUrl> ProductRecommendationUrls { get; set; }

        public double Probability { get; set; }

        public ImageSource ThumbnailImageSource { get; set; }

        public string CapturedAt { get; set; }

        public bool IsSuggested { get; set; }

        private ICommand _selectedCommand;

        private bool _showSuggestedItem;

        public bool ShowSuggestedItem
        {
            get { return _showSuggestedItem; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises no event.
                if (_showSuggestedItem != value)
                {
                    _showSuggestedItem = value;
                    OnPropertyChanged("ShowSuggestedItem");
                }
            }
        }

        public ICommand SelectedCommand
        {
            get
            {
                // Created on the first read and cached, so every binding gets the same command
                // instance.
                return _selectedCommand ?? (_selectedCommand = new Command(() =>
                    {
                        // Toggled before the parent is told, so the parent sees the new selection
                        // state.
                        IsSelected = !IsSelected;

                        // inform a parent viewModel about a click in UI.
                        if (_feedbackCommand != null)
                        {
                            // The item itself is the command parameter, so the parent can tell
                            // which entry was tapped.
                            _feedbackCommand.Execute(this);
                        }
                    }));
            }
        }

        /// <summary>
        /// Neither constructor sets this; it is assigned through the setter or copied by
        /// CloneOrigin.
        /// </summary>
        public WeedInformation.Dtos.WeedInformation OriginalResponse { get; set; }
    }
}
