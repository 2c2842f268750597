namespace merged
{
}
