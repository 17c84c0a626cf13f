// Stand-in for MvvmCross 5 (MvvmCross.Core.ViewModels): creates a view model for a request, runs its Init and Start.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Platform;
using MvvmCross.Platform.Exceptions;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>
    /// Constructs the view model through the IoC provider, calls its public Init method (the one
    /// with the most parameters) with values taken by parameter name from the request's
    /// ParameterValues, converted from string, then calls Start.
    /// </summary>
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// This stub ignores savedState, whereas MvvmCross hands a saved bundle to the view model's
        /// ReloadState methods.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (request?.ViewModelType == null)
                throw new ArgumentNullException(nameof(request));

            IMvxViewModel viewModel;
            try
            {
                viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            }
            catch (Exception exception)
            {
                throw new MvxException(exception, "Failed to construct view model " + request.ViewModelType.Name);
            }

            try
            {
                CallInit(viewModel, request);
                viewModel.Start();
            }
            catch (Exception exception)
            {
                throw new MvxException(exception, "Problem running the lifecycle of view model " + request.ViewModelType.Name);
            }

            return viewModel;
        }

        private static void CallInit(IMvxViewModel viewModel, MvxViewModelRequest request)
        {
            // Only the public Init with the most parameters runs in this stub, whereas MvvmCross
            // calls each public Init method it finds on the view model.
            var init = viewModel.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init" && !m.IsGenericMethodDefinition)
                .OrderByDescending(m => m.GetParameters().Length)
                .FirstOrDefault();
            if (init == null)
                return;

            var values = request.ParameterValues;
            var args = init.GetParameters().Select(p =>
            {
                if (values != null && values.TryGetValue(p.Name, out var text))
                    return ConvertValue(text, p.ParameterType);
                if (p.HasDefaultValue)
                    return p.DefaultValue;
                return p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null;
            }).ToArray();
            init.Invoke(viewModel, args);
        }

        private static object ConvertValue(string text, Type type)
        {
            if (type == typeof(string) || type == typeof(object))
                return text;

            var underlying = Nullable.GetUnderlyingType(type);
            if (text == null)
                return underlying != null || !type.IsValueType ? null : Activator.CreateInstance(type);

            var target = underlying ?? type;
            if (target.IsEnum)
                return Enum.Parse(target, text, true);
            return TypeDescriptor.GetConverter(target).ConvertFromInvariantString(text);
        }
    }
}
