// Stand-in for the VacuumShaders Curved World package: the controller's bend and bias values as plain state.
using UnityEngine;

namespace VacuumShaders.CurvedWorld
{
    public class CurvedWorld_Controller : MonoBehaviour
    {
        public float _V_CW_Bend_X;
        public float _V_CW_Bend_Y;
        public float _V_CW_Bend_Z;
        public float _V_CW_Bias_X;
        public float _V_CW_Bias_Y;
        public float _V_CW_Bias_Z;
    }
}
