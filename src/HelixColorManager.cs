/*
 * Applies a three-color theme of wire, solid and background colors to the helix and the
 * background. SetHelixColors writes a theme at once, GoToColor tweens to it, and
 * PauseCycle/UnPauseCycle hold and resume those tweens. SetHelixColors and GoToColor first kill
 * every color tween, so two themes never animate the same property. The normal section material
 * takes wire and solid as given, the inverse material takes them swapped, and the gradient
 * background takes the background color on one end and the solid color on the other. Other scripts
 * reach the instance through the static current, set in Awake.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Serializable so each theme can be edited as an inspector field.
/// </summary>
[System.Serializable]
public class HelixColorObject
{
  public Color WireColor;
  public Color SolidColor;
  public Color BGColor;
}

public class HelixColorManager : MonoBehaviour
{
  public static HelixColorManager current;

  [SerializeField] private Material CylinderSectionMaterial;

  [SerializeField] private Material CylinderSectionMaterial_INVERSE;

  [SerializeField] private Material GradientBackgroundMaterial;

  [SerializeField] private Camera MainGameCamera;

  private Tween WireColorTween;
  private Tween SolidColorTween;

  private Tween WireColorTween_INVERSE;
  private Tween SolidColorTween_INVERSE;

  private Tween BGColorTween;

  private Tween GradientUp_Tween;
  private Tween GradientDOWN_Tween;

  /// <summary>
  /// Shader property names, filled in Awake before any color call uses them.
  /// </summary>
  private string GradientColorUP_param;
  private string GradientColorDOWN_param;

  [SerializeField] private Color WireColor1;
  [SerializeField] private Color SolidColor1;

  [SerializeField] private Color WireColor2;
  [SerializeField] private Color SolidColor2;

  private int ColorsListIndex;

  private float CycleLenght = 20;

  private Color CurrentWireColor;
  private Color CurrentSolidColor;

  [SerializeField] private HelixColorObject DefaultHelixColor;

  #region unity_Events
  private void Awake()
  {
    current = this;
    SetGradientParams();
  }
  private void SetGradientParams(){
      GradientColorUP_param = "_BottomColor";
      GradientColorDOWN_param = "_TopColor";
  }

  private void Start()
  {

  }
  #endregion unity_Events

  public void InitHelixColor(){
    Debug.LogWarning ("InitHelixColor: Decidere cosa fare qui, al GAME READY!!");
  }

  public void StartHelixColors(){
    Debug.LogWarning ("StartHelixColors: Decidere cosa fare qui, al GAME Start!!");
  }

  /// <summary>
  /// Snaps straight to a theme with no animation; SetHelixColors also kills the two gradient
  /// tweens.
  /// </summary>
  public void InitColors(HelixColorObject HelixColors){
    WireColorTween.Kill ();
    SolidColorTween.Kill ();
    WireColorTween_INVERSE.Kill ();
    SolidColorTween_INVERSE.Kill ();
    BGColorTween.Kill ();

    SetHelixColors (HelixColors);
  }

  public void SetHelixColors(HelixColorObject HelixColors){
    WireColorTween.Kill ();
    SolidColorTween.Kill ();
    WireColorTween_INVERSE.Kill ();
    SolidColorTween_INVERSE.Kill ();
    BGColorTween.Kill ();
    GradientUp_Tween.Kill ();
    GradientDOWN_Tween.Kill ();

    // These colors are set on Material assets, so every renderer sharing one of them changes
    // together.
    CylinderSectionMaterial.SetColor ("_V_WIRE_Color", HelixColors.WireColor);
    CylinderSectionMaterial.SetColor ("_Color", HelixColors.SolidColor);

    // The inverse material swaps roles: its wire takes the solid color and its fill takes the wire
    // color.
    CylinderSectionMaterial_INVERSE.SetColor ("_V_WIRE_Color", HelixColors.SolidColor);
    CylinderSectionMaterial_INVERSE.SetColor ("_Color", HelixColors.WireColor);

    MainGameCamera.backgroundColor = HelixColors.BGColor;

    GradientBackgroundMaterial.SetColor (GradientColorUP_param, HelixColors.BGColor);
    GradientBackgroundMaterial.SetColor (GradientColorDOWN_param, HelixColors.SolidColor);
  }

  /// <summary>
  /// The timings differ: with duration 1, the fills reach their targets in 0.5 s, while the wires,
  /// camera background and gradient take 2 s.
  /// </summary>
  public void GoToColor(HelixColorObject NewColor, float duration){
    WireColorTween.Kill ();
    SolidColorTween.Kill ();
    WireColorTween_INVERSE.Kill ();
    SolidColorTween_INVERSE.Kill ();
    BGColorTween.Kill ();
    GradientUp_Tween.Kill ();
    GradientDOWN_Tween.Kill ();

    // On each material the fill finishes four times sooner than the wire; the inverse material
    // uses the same timings on its swapped colors.
    WireColorTween = CylinderSectionMaterial.DOColor (NewColor.WireColor, "_V_WIRE_Color", duration * 2);
    SolidColorTween = CylinderSectionMaterial.DOColor (NewColor.SolidColor, "_Color", duration / 2 );
    WireColorTween_INVERSE = CylinderSectionMaterial_INVERSE.DOColor (NewColor.SolidColor, "_V_WIRE_Color", duration * 2);
    SolidColorTween_INVERSE = CylinderSectionMaterial_INVERSE.DOColor (NewColor.WireColor, "_Color", duration / 2 );

    BGColorTween = MainGameCamera.DOColor (NewColor.BGColor, duration * 2);

    GradientUp_Tween = GradientBackgroundMaterial.DOColor (NewColor.BGColor, GradientColorUP_param, duration * 2);
    GradientDOWN_Tween = GradientBackgroundMaterial.DOColor (NewColor.SolidColor, GradientColorDOWN_param, duration * 2);
  }


  /// <summary>
  /// Holds every theme tween where it is; UnPauseCycle resumes them from that point.
  /// </summary>
  public void PauseCycle(){
    WireColorTween.Pause ();
    SolidColorTween.Pause ();
    WireColorTween_INVERSE.Pause ();
    SolidColorTween_INVERSE.Pause ();
    BGColorTween.Pause ();
    GradientUp_Tween.Pause ();
    GradientDOWN_Tween.Pause ();
  }

  public void UnPauseCycle(){
    WireColorTween.Play ();
    SolidColorTween.Play ();
    WireColorTween_INVERSE.Play ();
    SolidColorTween_INVERSE.Play ();
    BGColorTween.Play ();
    GradientUp_Tween.Play ();
    GradientDOWN_Tween.Play ();
  }

}
