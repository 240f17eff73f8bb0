/*
 * ViewModelContext is a string-keyed parameter bag passed when a view model is opened, and
 * ViewModelLocator resolves view models from the Unity container. Each locator overload that takes
 * or creates a context passes it as a ParameterOverride named "viewModelContext", so a view model
 * receives it only through a constructor parameter with exactly that name. The other overloads
 * pass a type-based DependencyOverride or caller-built ParameterOverrides.
 */
using System;
using System.Collections.Generic;
using Dranetia.Phoenix.UI.Core;
using Dranetia.Phoenix.Common.ViewModel;
using Unity;
using Unity.Resolution;

namespace Dranetia.Phoenix.UI.ViewModel
{
    public class ViewModelContext
    {
        /// <summary>
        /// Gets or sets the parameters that used to open this view model. 
        /// This parameter can be set when launching a view using IViewModelLauncher.
        /// Then consumers of view model able to access this dictionary to get the parameters
        /// </summary>
        private Dictionary<string, object> _param;
        /// <summary>
        /// Created empty on first access, so every member except single-key GetParam works against
        /// a non-null dictionary.
        /// </summary>
        public Dictionary<string, object> Param
        {
            get { return _param ?? (_param = new Dictionary<string, object>()); }
            set { _param = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ViewModelContext()
        {
        }

        /// <summary>
        /// Parameterized constructor which initializes Param with values of the provided argument.
        /// </summary>
        /// <param name="param"></param>
        public ViewModelContext(Dictionary<string, object> param)
        {
            // The given dictionary is stored as is, not copied; null is allowed and is replaced by
            // an empty dictionary on first use of Param.
            _param = param;
        }

        /// <summary>
        /// Indexer to get the value of a pararmeter from the parameter dictionary.
        /// </summary>
        /// <param name="key">Key value</param>
        public object this[string key] => GetParam(key);

        /// <summary>
        /// Throws when the key is missing, including when no dictionary exists yet; the overload
        /// with a default value returns that value instead.
        /// </summary>
        public object GetParam(string key)
        {
            if (_param != null && _param.ContainsKey(key))
            {
                return _param[key];
            }

            throw new Exception("GIVEN_KEY_DOS_NOT_FOUND");
        }

        public object GetParam(string key, object defaultValue)
        {
            return Param.ContainsKey(key) ? Param[key] : defaultValue;
        }

        /// <summary>
        /// Throws on a duplicate key, unlike AddOrSetParam, which overwrites.
        /// </summary>
        public void AddParam(string key, object obj)
        {
            if (Param.ContainsKey(key))
            {
                throw new Exception(string.Format("GIVEN_KEY_ALREADY_REGISTERED", key));
            }
            Param.Add(key, obj);
        }

        public void AddOrSetParam(string key, object obj)
        {
            if (Param.ContainsKey(key))
            {
                Param[key] = obj;
            }
            else
            {
                Param.Add(key, obj);
            }
        }
        
        /// <summary>
        /// Converts through GetConvertedValue after the same lookup, so a missing key still throws.
        /// </summary>
        public TObject GetParam<TObject>(string key)
        {
            return GetParam(key).GetConvertedValue<TObject>();
        }

        public bool RemoveParam(string key)
        {
            if (Param.ContainsKey(key))
            {
                Param.Remove(key);
                return true;
            }
            return false;
        }

        public bool IsParamExists(string key)
        {
            return Param.ContainsKey(key);
        }
    }

    public class ViewModelLocator : CommonViewModelLocator
    {
        public static object LocateViewModel(string viewModelName)
        {
            return LocateViewModel(viewModelName, new ViewModelContext());
        }

        public static object LocateViewModel(string viewModelName, ViewModelContext viewModelContext)
        {
            // Type.GetType needs an assembly-qualified name unless the type is in the calling
            // assembly or the core library; an unknown name yields null here instead of an
            // exception.
            var type = Type.GetType(viewModelName);
            if (type == null)
            {
                return null;
            }

            return Container.Resolve(type, new ParameterOverride(nameof(viewModelContext), viewModelContext));
        }

        public static TViewModel LocateViewModel<TViewModel>() where TViewModel : SeViewModelBase
        {
            return LocateViewModel<TViewModel>(new ViewModelContext());
        }

        public static TViewModel LocateViewModel<TViewModel>(ViewModelContext viewModelContext)
            where TViewModel : SeViewModelBase
        {
            return Container.Resolve<TViewModel>(new ParameterOverride(nameof(viewModelContext), viewModelContext));
        }

        /// <summary>
        /// The DependencyOverride supplies parameterOverrideValue wherever Unity resolves a
        /// dependency of parameterOverrideType while building the view model.
        /// </summary>
        public static TViewModel LocateViewModel<TViewModel>(Type parameterOverrideType, object parameterOverrideValue) where TViewModel : SeViewModelBase
        {
            var overrideType = new DependencyOverride(parameterOverrideType, parameterOverrideValue);
            return Container.Resolve<TViewModel>(overrideType);
        }

        /// <summary>
        /// The overrides are passed straight through, and no context is added here.
        /// </summary>
        public static TViewModel LocateViewModel<TViewModel>(params ParameterOverride[] parameterOverrides)
            where TViewModel : SeViewModelBase
        {
            return Container.Resolve<TViewModel>(parameterOverrides);
        }
    }
}
