using System;
using BRIRIBEX.WEEDastic.UI.Navigation;
using MvvmCross.Platform.Platform;

namespace BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross
{
	/// <summary>
	/// Base class for ViewModels that flow with "init"-parameters being injected simply by using the objects primitiveType properties.
	/// </summary>
	public abstract class BaseViewModel<TInit>
		: BaseViewModel
	{
		private readonly IMvxJsonConverter _jsonConverter;

		protected BaseViewModel(
			IMvxJsonConverter jsonConverter,
			INavigationControllerRegistry navigationControllerRegistry)
			: base(jsonConverter, navigationControllerRegistry)
		{
			_jsonConverter = jsonConverter;

			// The converter is only required when there is real start data; screen models using
			// Void may pass null.
			if (typeof (TInit) != typeof (Void) && jsonConverter == null)
				throw new ArgumentNullException("jsonConverter", "jsonConverter must not be NULL.");
		}

		/// <summary>
		/// Init method, kind of a constructor
		/// </summary>
		/// <param name="parameter"></param>
		public void Init(string parameter)
		{
			// Void marks a screen model without start data, so the incoming string is ignored and
			// RealInit is never called.
			if (typeof(TInit) == typeof(Void))
				return;

			try
			{
				// Conversion or RealInit failures are rethrown unchanged to the caller of Init.
				var convertedParameters = _jsonConverter.DeserializeObject<TInit>(parameter); //<-json call
				RealInit(convertedParameters);
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		/// <summary>
		/// Every screen model whose TInit is not Void must override this, or Init throws.
		/// </summary>
		protected virtual void RealInit(TInit parameter)
		{
			throw new NotImplementedException("Missing implementation for RealInit() in derived class.");
		}
	}

	public class Void { }
}
