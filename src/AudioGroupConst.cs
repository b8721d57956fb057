public static class AudioGroupConst
{
    /// <summary>
    /// El grupo donde están todos los audios de la partida
    /// </summary>
    public static readonly string AUDIOGROUP_BACKGROUND = "Background";
    /// <summary>
    /// El grupo donde están todos los audios de la partida
    /// </summary>
    public static readonly string AUDIOGROUP_VOICES = "Voices";
    /// <summary>
    /// El grupo donde estan los audios de los escaparates
    /// </summary>
    public static readonly string AUDIOGROUP_ESCAPARATE_LAYERED = "AudioLayered";
    /// <summary>
    /// El grupo donde estan los audios de las risas de los clientes
    /// </summary>
    public static readonly string AUDIOGROUP_CUSTOMERS_LAYERED = "AudioLayered";
}
