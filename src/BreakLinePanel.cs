/*
 * A disconnect view with a single reconnect button. Pressing the button first asks the context
 * manager to restore its UI and then tells the game to reconnect. The button is wired only once,
 * on the first OnEnter.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
public class BreakLinePanel : BaseView
{
    private Transform thisTrans;
    private Button reConnectionBtn;

    static UnityAction fq;

    public override void OnEnter(BaseContext bc)
    {
        base.OnEnter(bc);
        Init();
    }

    public override void OnPause(BaseContext bc)
    {
        base.OnPause(bc);
    }

    private void Init()
    {
        if (thisTrans == null)
        {
            thisTrans = transform;

            reConnectionBtn = thisTrans.Find("ReConnectionBtn").GetComponent<Button>();
            reConnectionBtn.onClick.RemoveAllListeners();
            reConnectionBtn.onClick.AddListener(()=> {
                Singleton<ContextManager>.Instance.ReConnectionUI();
                    BasketBallGame.instance.ReConnection();
                
            });
        }
    }
}
