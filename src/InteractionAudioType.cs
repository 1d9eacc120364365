/// <summary>
/// Five interaction sound kinds. As enum values they are numbered from 0 in the listed order.
/// </summary>
public enum InteractionAudioType
{
    Paper,
    Creak,
    Water,
    Flush,
    Poppy
}
