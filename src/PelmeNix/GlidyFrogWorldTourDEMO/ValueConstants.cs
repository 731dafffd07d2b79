namespace PelmeNix.GlidyFrogWorldTourDEMO
{
    /// <summary>
    /// Valeurs partagées pour le temps et l'activation des objets.
    /// </summary>
    public static class ValueConstants
    {
        public const float timeOne = 1f;
        public const float timeZero = 0f;
        public const float floatZero = 0f;
        public const bool boolTrue = true;
    }
}
