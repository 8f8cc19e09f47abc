[System.Serializable]
public class ChoiceOption
{
    public string text;
}
