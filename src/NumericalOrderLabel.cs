/*
 * A widget whose text label is cleared by Initial and shows its number and color once it starts
 * running; the other overrides only forward to BaseIAWidget.
 */
using UnityEngine;
using UnityEngine.UI;

public class NumericalOrderLabel : BaseIAWidget
{
    #region Private Fields
    [SerializeField] private Text _label;

    /// <summary>
    /// Private and never reassigned in this class, so StartRunning shows 0 in white.
    /// </summary>
    private int _number = 0;
    private Color _color = Color.white;
    #endregion

    #region Public Methods
    #region Method - Call
    public override void Initial()
    {
        base.Initial();

        _label.text = string.Empty;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void StartRunning()
    {
        base.StartRunning();

        _label.text = _number.ToString();
        _label.color = _color;
    }

    public override void DoSuccessProcess()
    {
        base.DoSuccessProcess();
    }

    public override void DoFailProcess()
    {
        base.DoFailProcess();
    }
    #endregion
    #endregion
}
