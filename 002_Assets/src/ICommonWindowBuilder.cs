/// <summary>
/// Base for window builders. Each step does nothing and window returns null unless a subclass
/// overrides it.
/// </summary>
public abstract class ICommonWindowBuilder
{
	public virtual ICommonWindow window
	{
		get
		{
			return null;
		}
	}

	public virtual void CreateInstance()
	{
	}

	public virtual void SetTexts()
	{
	}

	public virtual void SetButtonCommands()
	{
	}

	public virtual void SetBar()
	{
	}

	public virtual void SetUpdateCommand()
	{
	}
}
