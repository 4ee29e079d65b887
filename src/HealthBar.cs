/*
 * Each frame sets the fill to health over maxHealth; for example, 60 of 100 gives 0.6.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthBar : MonoBehaviour
{
    public float health;
    public float maxHealth = 100f;
    public Image imgFill;

    void Update()
    {
        imgFill.fillAmount = health / maxHealth;
    }
}
