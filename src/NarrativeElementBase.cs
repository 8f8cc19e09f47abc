[System.Serializable]
public abstract class NarrativeElementBase
{
    public abstract void Execute(NarrativeManager manager);
}
