/*
 * Registers the scene components assigned in the inspector as single instances in the Zenject
 * container. This lets the [Inject] fields in NarrativeManager, NarrationUI and
 * NarrativeInputHandler receive them.
 */
using UnityEngine;
using Zenject;

public class NarrativeInstaller : MonoInstaller
{
    [SerializeField] private NarrativeUIController narrativeUIController;
    [SerializeField] private NarrativeManager narrativeManager;
    [SerializeField] private BackgroundManager backgroundManager;
    [SerializeField] private Typewriter typewriterAnimator;
    [SerializeField] private AudioManager audioManager;
    [SerializeField] private MusicManager musicManager;

    public override void InstallBindings()
    {
        Container.BindInstance(narrativeManager).AsSingle();
        Container.BindInstance(narrativeUIController).AsSingle();
        Container.BindInstance(backgroundManager).AsSingle();
        Container.BindInstance(typewriterAnimator).AsSingle();
        Container.BindInstance(audioManager).AsSingle();
        Container.BindInstance(musicManager).AsSingle();
    }
}
