/*
 * A unit of the messenger lists, such as ContactUnit.
 */

public interface IMessangerUnit
{
}
