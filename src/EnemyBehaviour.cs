/*
 * Enemy base that adds parry, stun and throw hooks for subclasses, and resizes and recolours an
 * optional health bar after each call to ApplyDamage.
 */
using UnityEngine;

public abstract class EnemyBehaviour: CharacterBehaviour
{
    [SerializeField]
    protected Renderer tempHealthBarRenderer;

    public abstract bool EligableForParry { get; }

    public const float PARRY_WINDOW = 1f / 3f;

    public abstract void Stun(float stunDuration);

    public abstract void Throw(float magnitude);

    public override void ApplyDamage(int damageAmount)
    {
        base.ApplyDamage(damageAmount);
        if (tempHealthBarRenderer != null)
        {
            // Example: 30 of 100 health gives pct 0.3, so the bar's x scale becomes 0.3 and its
            // colour is Lerp(red, yellow, 0.6). Above half health, the colour lerps from yellow to
            // green.
            var pct = (float)CurrentHealth / (float)MaxHealth;
            var transform = tempHealthBarRenderer.transform;
            var scale = transform.localScale;
            scale.x = pct;
            transform.localScale = scale;
            Color barColor = pct < 0.5f
                ? Color.Lerp(Color.red, Color.yellow, pct * 2)
                : Color.Lerp(Color.yellow, Color.green, pct * 2 - 1);

            tempHealthBarRenderer.material.color = barColor;
        }
    }
}
