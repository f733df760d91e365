/*
 * Binds an App's Startup and Exit events to F# callbacks and wires a GameControl into the app's
 * lifetime. The factory classes turn a curried F# callback (sender, then args) into a .NET
 * delegate through an adapter object. The add and remove classes attach or detach such a delegate
 * on the App they captured. On Startup, SetRootVisual puts the game control on screen through a
 * shared ref cell to the App, which must be filled before the event fires. On Exit,
 * DisposeGameOnExit disposes the game control.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.FSharp.Core;
using MissileCommand;

namespace EventBridges
{
    internal static class EventBindings
    {
        /// <summary>
        /// Attaches whatever Startup delegate it is invoked with to the App captured at
        /// construction; returning null is how the F# unit result is represented.
        /// </summary>
        [Serializable]
        internal class AddStartupHandler : FSharpFunc<StartupEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public App eventTarget;

            internal AddStartupHandler(App eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(StartupEventHandler eventDelegate)
            {
                this.eventTarget.Startup += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Delegate removal matches by target and method, so this only detaches a delegate built on
        /// the same adapter instance that was added; a fresh delegate from the factory removes
        /// nothing.
        /// </summary>
        [Serializable]
        internal class RemoveStartupHandler : FSharpFunc<StartupEventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public App eventTarget;

            internal RemoveStartupHandler(App eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(StartupEventHandler eventDelegate)
            {
                this.eventTarget.Startup -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Holds a curried callback and exposes it as a method with the (sender, args) shape that
        /// StartupEventHandler needs.
        /// </summary>
        [Serializable]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class StartupEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<StartupEventArgs, Unit>> callback;

            public StartupEventAdapter(FSharpFunc<object, FSharpFunc<StartupEventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, StartupEventArgs e)
            {
                // InvokeFast applies both arguments in one call instead of first building a
                // partial application for the sender.
                FSharpFunc<object, StartupEventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        [Serializable]
        internal class StartupHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<StartupEventArgs, Unit>>, StartupEventHandler>
        {
            internal StartupHandlerFactory()
            {
            }

            /// <summary>
            /// Each call creates a new adapter, so keep the returned delegate if it must later be
            /// passed to RemoveStartupHandler.
            /// </summary>
            public override StartupEventHandler Invoke(FSharpFunc<object, FSharpFunc<StartupEventArgs, Unit>> callback)
            {
                return new StartupEventHandler(new EventBindings.StartupEventAdapter(callback).Invoke);
            }
        }

        /// <summary>
        /// Holds the App through a ref cell rather than directly, so the App can be stored in the
        /// cell after this object is built, as long as that happens before Startup fires.
        /// </summary>
        [Serializable]
        internal class SetRootVisual : FSharpFunc<StartupEventArgs, Unit>
        {
            public FSharpRef<App> app;
            public GameControl game;

            internal SetRootVisual(FSharpRef<App> app, GameControl game)
            {
                this.app = app;
                this.game = game;
            }

            public override Unit Invoke(StartupEventArgs e)
            {
                // CheckThis guards against the cell's contents still being null when the handler
                // runs.
                App app = LanguagePrimitives.IntrinsicFunctions.CheckThis<App>(this.app.contents);
                // The event args are not used; only the captured game control is installed as the
                // root visual.
                app.RootVisual = this.game;
                return null;
            }
        }

        [Serializable]
        internal class AddExitHandler : FSharpFunc<EventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public App eventTarget;

            internal AddExitHandler(App eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                this.eventTarget.Exit += eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Follows the same rule as RemoveStartupHandler: only a delegate wrapping the same adapter
        /// that was added is detached.
        /// </summary>
        [Serializable]
        internal class RemoveExitHandler : FSharpFunc<EventHandler, Unit>
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public App eventTarget;

            internal RemoveExitHandler(App eventTarget)
            {
                this.eventTarget = eventTarget;
            }

            public override Unit Invoke(EventHandler eventDelegate)
            {
                this.eventTarget.Exit -= eventDelegate;
                return null;
            }
        }

        /// <summary>
        /// Exit counterpart of StartupEventAdapter, forwarding sender and plain EventArgs to the
        /// curried callback.
        /// </summary>
        [Serializable]
        [SpecialName]
        [CompilationMapping(SourceConstructFlags.Closure)]
        [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
        internal sealed class ExitEventAdapter
        {
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

            public ExitEventAdapter(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                this.callback = callback;
            }

            internal void Invoke(object sender, EventArgs e)
            {
                FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, sender, e);
            }
        }

        [Serializable]
        internal class ExitHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            internal ExitHandlerFactory()
            {
            }

            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
            {
                return new EventHandler(new EventBindings.ExitEventAdapter(callback).Invoke);
            }
        }

        [Serializable]
        internal class DisposeGameOnExit : FSharpFunc<EventArgs, Unit>
        {
            public GameControl game;

            internal DisposeGameOnExit(GameControl game)
            {
                this.game = game;
            }

            /// <summary>
            /// Runs when the application exits, releasing whatever the game control holds.
            /// </summary>
            public override Unit Invoke(EventArgs e)
            {
                // Disposes the game control captured when this object was built.
                this.game.Dispose();
                return null;
            }
        }
    }
}
