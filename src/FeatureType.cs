/// <summary>
/// Serializable enum of three named values, Mountains, Hills and Plateaus, numbered 0 to 2.
/// </summary>
[System.Serializable]
public enum FeatureType
{
    Mountains = 0,
    Hills = 1,
    Plateaus = 2,
}
