/*
 * Passes each line of standard input to Host until the input ends or Host returns false.
 */
using System;

Host host = new Host();
string line;
while ((line = Console.ReadLine()) != null && host.execute(line))
{
}
