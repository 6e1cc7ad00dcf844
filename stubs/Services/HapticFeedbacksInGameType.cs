// Stand-in for the device vibration service's feedback kinds (the haptic stand-in's enum).
public enum HapticFeedbacksInGameType
{
    SelectionChange,
    Success,
    Warning,
    ImpactLight,
    ImpactMedium,
    ImpactHeavy,
    DefaultVibration
}
