using UnityEngine;

namespace Dordevel.PlayerScripts
{
    /// <summary>
    /// Fuel tank of the pawn: drains while the engine is on, in proportion to thrusters power.
    /// </summary>
    public class FuelLevel : MonoBehaviour
    {
        #region Inspector variables

        [Header("General settings")]
        [SerializeField] private float capacity = 100.0f;
        [Tooltip("Fuel used per second at full thrusters power")]
        [SerializeField] private float consumptionRate = 1.0f;

        [Header("Debug")]
        [SerializeField] private float currentLevel;

        #endregion

        #region Events

        public event FuelLevelEventHandler FuelLevelChanged;

        #endregion

        #region Class variables

        private AirplanePawn airplanePawn;

        #endregion

        #region Properties

        public float FuelLevelInPercentage => currentLevel / capacity;

        #endregion

        #region MonoBehaviour methods

        private void Awake()
        {
            airplanePawn = GetComponent<AirplanePawn>();
            currentLevel = capacity;
        }

        private void FixedUpdate()
        {
            if (!airplanePawn.EngineIsEnabled || currentLevel <= 0.0f)
            {
                return;
            }

            float consumption = consumptionRate * airplanePawn.ThrustersPower * Time.fixedDeltaTime;
            // No power, no change: the event is raised only when the level moves.
            if (consumption <= 0.0f)
            {
                return;
            }

            currentLevel = Mathf.Max(currentLevel - consumption, 0.0f);
            FuelLevelChanged?.Invoke(this, currentLevel);
        }

        #endregion
    }
}
