using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Persistent app sounds, played by the name of their object.
/// </summary>
public class mSoundsManager : MonoBehaviour
{
    public static mSoundsManager current;

    [SerializeField] private List<AudioSource> AppSoundsList;

    private void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void PlayAppSound(string name)
    {
        foreach (AudioSource sound in AppSoundsList)
        {
            if (sound.gameObject.name == name)
            {
                sound.Play();
            }
        }
    }
}
