// Replacement for the EduUtils library: the game base class, life counter and scaling bar.
using UnityEngine;

namespace EduUtils.Interface
{
    public class MainGameScript : MonoBehaviour
    {
        public bool gameIsDead;
        public int result = -1; // the argument of the first die(): 1 won, 0 lost; -1 while playing

        // The first call ends the game and logs "Game over: won" or "Game over: lost"; later calls do nothing.
        public void die(int result)
        {
            if (gameIsDead) return;
            gameIsDead = true;
            this.result = result;
            Debug.Log("Game over: " + (result > 0 ? "won" : "lost"));
        }
    }

    // Counts lives; when the HUD shows them as child objects, one child is hidden per lost life.
    public class LifeHUD : MonoBehaviour
    {
        public int lifes = 3;

        public int decreaseLifes()
        {
            if (lifes > 0) lifes--;
            if (lifes < transform.childCount) transform.GetChild(lifes).gameObject.SetActive(false);
            return lifes;
        }
    }

    // A bar whose x scale follows precentage (0..100, clamped).
    public class ScalingBar : MonoBehaviour
    {
        float value;

        public float precentage
        {
            get { return value; }
            set
            {
                this.value = Mathf.Clamp(value, 0f, 100f);
                Vector3 s = transform.localScale;
                transform.localScale = new Vector3(this.value / 100f, s.y, s.z);
            }
        }

        public static float calculatePrecentage(float value, float max)
        {
            return max == 0 ? 0 : value / max * 100f;
        }
    }
}
