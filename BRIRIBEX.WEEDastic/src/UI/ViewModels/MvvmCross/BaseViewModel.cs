/*
 * MvvmCross view-model base that registers itself as a navigation controller and routes every
 * navigation call to one private method. That method wraps the target type and two bundles, one of
 * parameters and one of presentation flags, into a request for the view dispatcher. Parameters for
 * the interface method and the modal form are JSON-serialized into a single "parameter" entry.
 * Presentation flags mark a modal page or closing the current page before showing the next.
 */
using BRIRIBEX.WEEDastic.Diagnostics.Aspects.PostSharp;
using BRIRIBEX.WEEDastic.UI.Navigation;
using BRIRIBEX.WEEDastic.UI.Presenters.MvvmCross;
using BRIRIBEX.WEEDastic.Threading.MvvmCross.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Platform;
using System;
using System.Collections.Generic;
using MvvmCross.Core.Platform;
using System.Linq.Expressions;

namespace BRIRIBEX.WEEDastic.UI.ViewModels.MvvmCross
{
	public class BaseViewModel
		: MvxViewModel, IParameterizedViewModel, INavigationController
	{
		private readonly IMvxJsonConverter _jsonConverter;
		private IMvxViewDispatcher _viewDispatcher;

		public bool IsNavigating { get; set; }

		/// <summary>
		/// The dispatcher is null here, so the ViewDispatcher getter falls back to the MvvmCross
		/// base dispatcher.
		/// </summary>
		protected BaseViewModel(IMvxJsonConverter jsonConverter, INavigationControllerRegistry navigationControllerRegistry)
			: this(null, jsonConverter, navigationControllerRegistry)
		{
		}

		/// <summary>
		/// Determines whether this instance should stay in navigation-stack pr.
		/// MvxViewDispatcher implementation.
		/// </summary>
		public bool KeepInNavigationStack { get; set; } = true;
		

		[TraceAspect]
		protected BaseViewModel(
			IMvxViewDispatcher viewDispatcher,
			IMvxJsonConverter jsonConverter,
			INavigationControllerRegistry navigationControllerRegistry)
		{
			_jsonConverter = jsonConverter;
			ViewDispatcher = viewDispatcher;
			// Registration needs a non-null registry; a null one throws here.
			navigationControllerRegistry.RegisterController(this);
		}

		#region Navigation members

		bool IParameterizedViewModel.ShowViewModel<TViewModel, TInit>(TInit parameter, bool close)
		{
			try
			{
				string serializedParameter = _jsonConverter.SerializeObject(parameter);

				// With close set, the presentation bundle carries the ClosePageBeforShow flag,
				// whose key and value are both the enum name.
				if (close)
				{
					var parameters = new Dictionary<string, string>();
					parameters.Add("parameter", serializedParameter);

					var presentationDict = new Dictionary<string, string>();
					presentationDict.Add(WellknownNavigationModes.ClosePageBeforShow.ToString(), WellknownNavigationModes.ClosePageBeforShow.ToString());
					var presentationBundle = new MvxBundle(presentationDict);

					return ShowViewModel<TViewModel>(parameters, presentationBundle);
				}
				else
				{
					return ShowViewModel<TViewModel>(new Dictionary<string, string> { { "parameter", serializedParameter } }, null);
				}
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		protected bool ShowViewModelModal<TViewModel>() where TViewModel : BaseViewModel
		{
			var presentationDict = new Dictionary<string, string>();
			presentationDict.Add(WellknownNavigationModes.Modal.ToString(), WellknownNavigationModes.Modal.ToString());
			var presentationBundle = new MvxBundle(presentationDict);

			// The cast picks the IMvxBundle overload; a bare null would be ambiguous between the
			// IDictionary and IMvxBundle overloads.
			return ShowViewModel<TViewModel>((IMvxBundle)null, presentationBundle);
		}

		protected bool ShowViewModelModal<TViewModel, TInit>(TInit parameter) where TViewModel : BaseViewModel
		{
			var serializedParameter = _jsonConverter.SerializeObject(parameter);

			var presentationDict = new Dictionary<string, string>();
			presentationDict.Add(WellknownNavigationModes.Modal.ToString(), WellknownNavigationModes.Modal.ToString());
			var presentationBundle = new MvxBundle(presentationDict);

			// Unlike the interface method, the serialized parameter goes straight into a bundle
			// without ToSimplePropertyDictionary.
			return ShowViewModel<TViewModel>(new MvxBundle(new Dictionary<string, string> { { "parameter", serializedParameter } }), presentationBundle);
		}

		protected void ShowRootViewModel()
		{
			// Without a dispatcher nothing happens, and IsNavigating is left unchanged.
			if (ViewDispatcher != null)
			{
				IsNavigating = true;

				//be careful to NOT mess up rendering order!! Refer to MvxViewDispatcherExtensionMethods.RequestMainThreadActionIfRequired() for details.
				ViewDispatcher.RequestMainThreadActionIfRequired(
					() =>
					{
						ViewDispatcher.ChangePresentation(new MvxShowRootViewModelPresentationHint());
					});
			}
		}

		public TService GetService<TService>() where TService : class
		{
			return Mvx.Resolve<TService>();
		}

		protected void SetProperty<T>(
	ref T backingStore, T value,
	Expression<Func<T>> property
	)
		{
			// Static Equals handles nulls, so assigning null over null raises no change
			// notification.
			if (Equals(backingStore, value))
				return;

			backingStore = value;
			RaisePropertyChanged<T>(property);
		}

		protected bool ShowViewModel<TViewModel>(object parameterValuesObject, IMvxBundle presentationBundle = null)
			where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel),
				parameterValuesObject.ToSimplePropertyDictionary(), presentationBundle);
		}

		protected bool ShowViewModel<TViewModel>(IDictionary<string, string> parameterValues, IMvxBundle presentationBundle = null)
			where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel),
				new MvxBundle(parameterValues.ToSimplePropertyDictionary()), presentationBundle);
		}

		protected bool ShowViewModel<TViewModel>(IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
			where TViewModel : IMvxViewModel
		{
			return ShowViewModel(typeof(TViewModel), parameterBundle, presentationBundle);
		}

		protected bool ShowViewModel<TViewModel>(bool close) where TViewModel : IMvxViewModel
		{
			if (close)
			{
				var presentationDict = new Dictionary<string, string>();
				presentationDict.Add(WellknownNavigationModes.ClosePageBeforShow.ToString(), WellknownNavigationModes.ClosePageBeforShow.ToString());
				var presentationBundle = new MvxBundle(presentationDict);

				// The close path calls ShowViewModelImpl directly with no parameter bundle. The
				// other path reaches the same method through the IMvxBundle overload.
				return ShowViewModelImpl(typeof(TViewModel), null, presentationBundle);
			}
			else
			{
				return ShowViewModel<TViewModel>((IMvxBundle)null, null);
			}
		}

		protected bool ShowViewModel(Type viewModelType, object parameterValuesObject, IMvxBundle presentationBundle = null)
		{
			return ShowViewModel(viewModelType, new MvxBundle(parameterValuesObject.ToSimplePropertyDictionary()), presentationBundle);
		}

		protected bool ShowViewModel(Type viewModelType, IDictionary<string, string> parameterValues, IMvxBundle presentationBundle = null)
		{
			return ShowViewModel(viewModelType, new MvxBundle(parameterValues), presentationBundle);
		}

		protected bool ShowViewModel(Type viewModelType, IMvxBundle parameterBundle = null, IMvxBundle presentationBundle = null)
		{
			return ShowViewModelImpl(viewModelType, parameterBundle, presentationBundle);
		}

		private bool ShowViewModelImpl(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle)
		{
			// IsNavigating is set before the dispatcher check, so it becomes true even when this
			// returns false; nothing in this class sets it back.
			IsNavigating = true;

			// The result is false when no dispatcher is available; otherwise it is whatever the
			// dispatcher returns for the request.
			return ViewDispatcher != null &&
				   ViewDispatcher.ShowViewModel(new MvxViewModelRequest(viewModelType, parameterBundle, presentationBundle));
		}

		#endregion Navigation members

		public IMvxViewDispatcher ViewDispatcher
		{
			//following, MvvmCross's(!) hack allows overriding the type behavior, ie. passing our NavigationViewDispatcher
			//instead of letting more basic AndroidViewDispatcher really dispatch views.
			get { return _viewDispatcher ?? base.ViewDispatcher; }
			// Only code in the same assembly can inject a dispatcher; while it is null, the getter
			// returns the MvvmCross default.
			internal set { _viewDispatcher = value; }
		}

		//overriden from INavigationController see also INavigationControllerRegistry!
		public virtual bool CanNavigateBack { get { return true; } } //<-by default return true
	}
}
