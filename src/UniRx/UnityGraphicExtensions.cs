/*
 * Turns the three dirty callbacks of a Unity UI Graphic (layout, material, vertices) into UniRx
 * observables that emit Unit each time the graphic marks that part dirty. Each subscription
 * registers its own handler on the graphic, and disposing the subscription unregisters that same
 * handler. The observable never completes on its own, so it must be disposed to detach from the
 * graphic.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityGraphicExtensions
    {
        public static IObservable<Unit> DirtyLayoutCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                // The handler is held in a variable because unregistering needs the same delegate
                // instance that was registered.
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);

                graphic.RegisterDirtyLayoutCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyLayoutCallback(registerHandler);
                });
            });
        }

        public static IObservable<Unit> DirtyMaterialCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);

                graphic.RegisterDirtyMaterialCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyMaterialCallback(registerHandler);
                });
            });
        }

        public static IObservable<Unit> DirtyVerticesCallbackAsObservable(this Graphic graphic)
        {
            return Observable.Create<Unit>(observer =>
            {
                UnityAction registerHandler = () => observer.OnNext(Unit.Default);

                graphic.RegisterDirtyVerticesCallback(registerHandler);

                return Disposable.Create(() =>
                {
                    graphic.UnregisterDirtyVerticesCallback(registerHandler);
                });
            });
        }
    }
}
