/*
 * Receives the package manager's callbacks and turns them into app actions. List download success
 * and failure call the pair of actions registered by StartPackageListDownloadListener. Per-package
 * events call DownloadPackageStatus with a status, the package id and a number whose meaning
 * depends on the status. Every callback also writes a debug log line.
 */
using System;
using Zenbeto.PackageManager;
using Zenbeto.Utils;
using BRIRIBEX.WEEDastic.Map.Service;

namespace BRIRIBEX.WEEDastic.Maps
{
    /// <summary>
    /// Bridges ZENBETO package manager callbacks to app actions; one instance is shared by all
    /// packages, so every callback carries the package id.
    /// </summary>
    public class PackageMapListener : PackageManagerListener
    {
        #region Properties

        /// <summary>
        /// While this is null, package status callbacks are only logged. MapPackageManager sets it
        /// through its own DownloadPackageStatus property.
        /// </summary>
        public Action<DownloadPackageStatus, string, int> DownloadPackageStatus { get; set; }

        #endregion

        #region Field

        private Action _downloadListOk;
        private Action _downloadListFailed;

        #endregion

        #region Methods

        /// <summary>
        /// Replaces any earlier pair. The actions stay registered and run again on every later list
        /// update or failure.
        /// </summary>
        public void StartPackageListDownloadListener(Action downloadListOk, Action downloadListFailed)
        {
            _downloadListOk = downloadListOk;
            _downloadListFailed = downloadListFailed;
        }

        public override void OnPackageListUpdated()
        {
            Log.Debug("OnPackageListUpdated");
            // If no actions were registered yet, a list update is only logged.
            _downloadListOk?.Invoke();
        }

        public override void OnPackageListFailed()
        {
            Log.Debug("OnPackageListFailed");
            _downloadListFailed?.Invoke();
        }

        /// <summary>
        /// The third argument is the progress truncated to an int while downloading, so 42.7
        /// becomes 42, and 0 for waiting and removing. Ready and copying send nothing, and any
        /// other action throws ArgumentOutOfRangeException.
        /// </summary>
        public override void OnPackageStatusChanged(string id, int version, PackageStatus status)
        {
            Log.Debug("OnPackageStatusChanged " + id + " ver " + version + " progress " + status.Progress);
            switch (status.CurrentAction)
            {
                case PackageAction.PackageActionWaiting:
                    DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Waiting, id, 0);
                    break;
                case PackageAction.PackageActionReady:
                case PackageAction.PackageActionCopying:
                    break;
                case PackageAction.PackageActionDownloading:
                    DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Downloading, id, (int)status.Progress);
                    break;
                case PackageAction.PackageActionRemoving:
                    DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Removing, id, 0);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// A cancelled download is reported the same way as a failure, so the UI offers to retry it.
        /// </summary>
        public override void OnPackageCancelled(string id, int version)
        {
            Log.Debug("OnPackageCancelled");

            DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Error, id, 0);
        }

        public override void OnPackageUpdated(string id, int version)
        {
            Log.Debug("OnPackageUpdated");

            // Here the third argument carries the package version, not a progress value.
            DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Ready, id, version);
        }

        public override void OnPackageFailed(string id, int version, PackageErrorType errorType)
        {
            Log.Debug("OnPackageFailed: " + errorType);

            // The error type only reaches the log.
            DownloadPackageStatus?.Invoke(Map.Service.DownloadPackageStatus.Error, id, 0);
        }

        #endregion
    }
}
