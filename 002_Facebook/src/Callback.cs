/*
 * The listener delegates of Messenger: one for each number of broadcast arguments.
 */
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V, W>(T arg1, U arg2, V arg3, W arg4);
