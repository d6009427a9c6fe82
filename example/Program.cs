using System;
using ZENTAVIO;

// Opens the model named on the command line and prints its kind and height.
try
{
    P3D model = P3D.GetInstance(args[0]);
    Console.WriteLine(model.GetType().Name + ", height " + model.getHeight() + " m");
    return 0;
}
catch (Exception e)
{
    Console.WriteLine(e.GetType().Name + ": " + e.Message);
    return 1;
}
