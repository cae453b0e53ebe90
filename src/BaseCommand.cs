/// <summary>
/// Abstract base for commands; each subclass defines its action by overriding Execute.
/// </summary>
public abstract class BaseCommand
{
  public abstract void Execute();
}
