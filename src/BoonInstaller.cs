using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class BoonInstaller : MonoInstaller
{
    public List<Boon> allBoons;

    public override void InstallBindings()
    {
        Container.Bind<List<Boon>>().FromInstance(allBoons).AsSingle();

        // NonLazy creates the manager at install time, so it is subscribed to scene loads from the start.
        Container.Bind<BoonManager>().AsSingle().NonLazy();
    }
}
