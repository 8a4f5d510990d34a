/*
 * Marks the demo models of the test scripts.
 */
public interface ITest
{
}
