/*
 * Turns taps on map vector elements into app callbacks. Each element carries an integer under the
 * metadata key "Data". That integer indexes a dictionary of image view models shared with the code
 * that built the elements, and the matching model goes to the callback.
 */
using System;
using Android.Widget;
using Zenbeto.Layers;
using Zenbeto.Ui;
using Zenbeto.VectorElements;
using System.Collections.Generic;
using BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels;

namespace BRIRIBEX.WEEDastic.Maps
{
    public class MapListener : VectorElementEventListener
    {
        #region Fields

        private Zenbeto.DataSources.LocalVectorDataSource _dataSource;

        /// <summary>
        /// This is the same dictionary instance the caller fills, so its keys must match the
        /// indexes stored on the elements.
        /// </summary>
        private readonly Dictionary<int, CapturedImageViewModel> _mapItems;

        private readonly Action<CapturedImageViewModel> _callback;

        #endregion

        #region Constructors

        public MapListener(Zenbeto.DataSources.LocalVectorDataSource dataSource,
            Dictionary<int, CapturedImageViewModel> mapItems, Action<CapturedImageViewModel> callback)
        {
            _dataSource = dataSource;
            _callback = callback;
            _mapItems = mapItems;
        }

        #endregion

        #region Methods

        public override bool OnVectorElementClicked(VectorElementClickInfo clickInfo)
        {
            var data = clickInfo.VectorElement.GetMetaDataElement("Data");

            if (_callback != null && data != null)
            {
                // The index was stored as a Variant built from an int and is read back as a long.
                // An element tagged 2 yields _mapItems[2]. Returning true consumes the tap;
                // elements without "Data", or a null callback, fall through to the base handler.
                var index = data.Long;
                _callback.Invoke(_mapItems[(int)index]);
                return true;
            }

            return base.OnVectorElementClicked(clickInfo);
        }
        #endregion
    }
}
