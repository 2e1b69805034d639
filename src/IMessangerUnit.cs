// IMessangerUnit: a unit of the
// messenger lists (ContactUnit). No call goes through it in src.

public interface IMessangerUnit
{
}
