/*
 * Row model for the offline-map list. Continent headers, country headers and downloadable maps all
 * use it and are told apart by ViewType. Only Info, DownloadState and IsDownloaded raise change
 * notifications. Bindings therefore do not see later changes to plain properties such as IsBusy
 * and IsError.
 */
using MvvmCross.Core.ViewModels;
using System.Windows.Input;

namespace BRIRIBEX.WEEDastic.Map.UI.ViewModels
{
    public class MapNode : MvxNotifyPropertyChanged
    {
        private string _info;
        private MapDownloadState _downloadState;
        private bool _isDownloaded;

        public string Id { get; set; }

        public string Name { get; set; }

        public int Size { get; set; }

        public string Info
        {
            get { return _info; }
            set
            {
                _info = value;
                RaisePropertyChanged("Info");
            }
        }

        public int Version { get; set; }

        public MapViewType ViewType { get; set; }

        public MapDownloadState DownloadState
        {
            get { return _downloadState; }
            set
            {
	            // Setting an equal value returns without notifying. Info and IsDownloaded, by
	            // contrast, notify on every set.
	            if (_downloadState == value) 
		            return;

	            _downloadState = value;
                RaisePropertyChanged("DownloadState");
            }
        }

        public ICommand OnClickCommand { get; set; }

        public bool IsBusy { get; set; }

        public bool IsError { get; set; }

        public bool IsDownloaded
        {
            get { return _isDownloaded; }
            set
            {
                _isDownloaded = value;
                RaisePropertyChanged("IsDownloaded");
            }
        }
    }
}
