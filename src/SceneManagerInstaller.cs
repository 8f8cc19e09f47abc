/*
 * Zenject installer that binds the game definition asset and a single RoguelikeSceneController,
 * which NonLazy creates eagerly. The static hook runs before the first scene loads and, when a
 * ProjectContext is available, resolves the controller from the project container so it exists
 * before scene code needs it.
 */
using UnityEngine;
using Zenject;

public class SceneManagerInstaller : MonoInstaller
{
    public RoguelikeGameDefinition gameDefinition;

    public override void InstallBindings()
    {
        Container.Bind<RoguelikeGameDefinition>().FromInstance(gameDefinition).AsSingle();

        Container.Bind<RoguelikeSceneController>().AsSingle().NonLazy();
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void EnsureSceneManagerCreated()
    {
        if (ProjectContext.Instance == null)
        {
            return;
        }

        ProjectContext.Instance.Container.Resolve<RoguelikeSceneController>();
    }
}
