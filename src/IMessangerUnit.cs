// Stands in for the app's own interface IMessangerUnit (missing from the first commit): a unit of the
// messenger lists (ContactUnit). No call goes through it in src.

public interface IMessangerUnit
{
}
