/*
 * Handler of an event without arguments, such as a move component arriving at its destination.
 */
public delegate void VoidEventDelegate();
