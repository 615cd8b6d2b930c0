/*
 * Empty class with only a parameterless constructor.
 */
using java.io;
using java.lang;

internal class Integer{
public Integer() {
}
}
