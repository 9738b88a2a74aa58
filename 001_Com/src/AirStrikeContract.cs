namespace AirStrikeContract
{
}
