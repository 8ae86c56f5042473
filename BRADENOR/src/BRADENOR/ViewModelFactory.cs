/*
 * Builds view models through the app's Ninject kernel and calls OnInit on each one. When arguments
 * are given, GetViewModel matches them by type to the parameters of T's first declared constructor
 * and passes the matches as named constructor arguments. With no arguments, or no match, it asks
 * the kernel for T plainly.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Ninject;
using Ninject.Parameters;
using Xamarin.Forms.Renvetro;
using Xamarin.Forms.Renvetro.Services;
using Xamarin.Forms.Renvetro.ViewModels;

namespace BRADENOR
{
    public class ViewModelFactory : IViewModelFactory
    {
        public SideMenuViewModel GetSideMenuViewModel()
        {
            return BaseApp.CurrentApp.Kernel.Get<SideMenuViewModel>();
        }

        public T GetViewModel<T>(params object[] args) where T : BradenorViewModelBase
        {
            // Null or empty args skip matching entirely.
            if (args != null && args.Length > 0)
            {
                var parms = GetConstructorParams<T>();

                if (parms != null && parms.Length > 0)
                {
                    var arguments = new List<ConstructorArgument>();
                    var remainingArgs = new List<object>(args);

                    // Parameters are walked in declaration order, and each takes the first
                    // remaining argument whose type fits. For example, args (category) against a
                    // constructor (ProductCategory category) yield one ConstructorArgument named
                    // category.
                    foreach (var param in parms)
                    {
                        for (int i = 0; i < remainingArgs.Count; i++)
                        {
                            // The exact runtime type is compared, along with subclasses and
                            // directly implemented interfaces; a null argument matches nothing.
                            var argType = remainingArgs[i]?.GetType();
                            if (argType != null && (argType == param.ParameterType || IsInterfaceOf(argType, param.ParameterType)))
                            {
                                arguments.Add(new ConstructorArgument(param.Name, remainingArgs[i]));
                                // A matched argument is removed so it cannot fill a second
                                // parameter of the same type; two arguments of one type fill two
                                // such parameters in the order given.
                                remainingArgs.RemoveAt(i);
                                break;
                            }
                        }
                    }

                    // If even one parameter matched, the kernel gets only those named arguments
                    // and resolves the rest itself; with no match at all, control falls through to
                    // the plain resolve below.
                    if (arguments.Count > 0)
                    {
                        var viewModel = BaseApp.CurrentApp.Kernel.Get<T>(arguments.ToArray());
                        viewModel.OnInit();
                        return viewModel;
                    }
                }
            }

            var resultViewModel = BaseApp.CurrentApp.Kernel.Get<T>();
            resultViewModel.OnInit();
            return resultViewModel;
        }

        /// <summary>
        /// Returns the parameters of whichever constructor the reflection enumeration yields first,
        /// or null when the type declares none.
        /// </summary>
        private ParameterInfo[] GetConstructorParams<T>()
        {
            var constructors = typeof(T).GetTypeInfo().DeclaredConstructors;
            foreach (var c in constructors)
            {
                return c.GetParameters();
            }
            return null;
        }

        /// <summary>
        /// Returns true when argType derives from paramType or, for an interface parameter, lists
        /// it among its implemented interfaces; the caller checks the exact-type case.
        /// </summary>
        private bool IsInterfaceOf(Type argType, Type paramType)
        {
            var argTypeInfo = argType.GetTypeInfo();
            if (argTypeInfo.IsSubclassOf(paramType))
            {
                return true;
            }
            if (paramType.GetTypeInfo().IsInterface)
            {
                var interfaces = argTypeInfo.ImplementedInterfaces;
                if (interfaces != null)
                {
                    foreach (var interfaceType in interfaces)
                    {
                        if (interfaceType == paramType)
                        { 
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
