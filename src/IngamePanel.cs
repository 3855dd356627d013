/// <summary>
/// The panel shown while playing a location.
/// </summary>
public class IngamePanel : GenericPanel<IngamePanel>
{
}
