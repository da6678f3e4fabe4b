/// <summary>
/// Holds a text command and its arguments. The params constructor joins the arguments with single
/// spaces, so ("warp", 3, "a") gives all_args "3 a". ReadResponse reads both strings back from the
/// stream.
/// </summary>
public class CommandPacket : ResponsePacket
{
	public string command;
	public string all_args;

#region- enum -
#endregion

	// コンストラクタ
	public CommandPacket() : base()
	{}

	public CommandPacket(string command, params object[] argS)
	{
		this.command = command;
		this.all_args = string.Empty;
		for(int i = 0; i < argS.Length; ++i) {
			this.all_args += (i == 0 ? string.Empty : " ") + argS[i];
		}
	}

#region- inherited from ResponsePacket -
	public override bool ReadResponse(BinaryInputStream response)
	{
		this.command = response.ReadStdString(false);
		this.all_args = response.ReadStdString(true);
		return true;
	}
	#endregion
}
