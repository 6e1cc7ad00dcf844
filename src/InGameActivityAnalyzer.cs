/*
 * Declares a behaviour whose Start and Update callbacks are empty.
 */
using UnityEngine;

public class inGameActivityAnalyzer : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
