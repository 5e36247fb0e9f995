namespace Dordevel.PlayerScripts
{
    public delegate void AirplaneActionEventHandler(object sender);
    public delegate void FuelLevelEventHandler(object sender, float currentValue);
}
