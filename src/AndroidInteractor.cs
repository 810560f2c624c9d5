/*
 * Relays strings both ways between Unity and a Java class: Send calls its static Recept method,
 * and Receive forwards each incoming string to SystemInteractor.Inst.
 */
using IxvaTra;

public class AndroidInteractor : ISystemInteractor
{
	private UnityEngine.AndroidJavaClass JC;
	public AndroidInteractor()
	{
        JC = AndroidHelper.GetJavaClass("IxvaTra.Util.UnityInteractor");
		AndroidReceiver.Inst.OnReceive.AddListener(Receive);
	}

	public void Send(string contents)
	{
		if(JC != null){
			JC.CallStatic("Recept", contents);
		}
	}

	public void Receive(string contents)
	{
		if(SystemInteractor.Inst != null){
			SystemInteractor.Inst.Receive(contents);
		}
	}
}
