using System;
using System.IO;
using System.IO.Ports;
using System.Threading;

internal class Program
{
    private static SerialPort serialPort1;

    private static void Main()
    {
        string[] portNames = SerialPort.GetPortNames();

        if (portNames.Length > 0)
        {
            // Only the first port listed is used, even if several exist.
            string portName = portNames[0];
            serialPort1 = new SerialPort(portName, 9600, Parity.None, 8, StopBits.One);
            serialPort1.Handshake = Handshake.None;
            serialPort1.DataReceived += new SerialDataReceivedEventHandler(SerialPort_DataReceived);
            serialPort1.ReadTimeout = 500;
            serialPort1.WriteTimeout = 500;

            try
            {
                serialPort1.Open();
                // The command is sent once, so only the replies to this single request are read.
                serialPort1.Write("0P");  // Enviar comando para obtener el peso estable del indicador

                Console.WriteLine(string.Format("Conectado al puerto: {0}", portName));
                // Keeps the port open while DataReceived fires in the background; pressing Enter
                // ends the program and closes the port.
                Console.ReadLine();
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error al abrir el puerto serie: {0}", ex.Message));
            }
            finally
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                }
            }
        }
    }

    private static void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
    {
        try
        {
            // DataReceived runs on a secondary thread, and this pause gives the rest of the reply
            // time to arrive before ReadExisting drains the buffer.
            Thread.Sleep(500);  // Esperar un momento para que se reciba el dato completo
            string data = serialPort1.ReadExisting();

            string weight = ExtractWeight(data);
            Console.WriteLine(string.Format("Weight received: {0}", weight));

            // Verificar si el peso no está vacío y es diferente de cero
            if (!string.IsNullOrEmpty(weight) && weight.Trim() != "0.000")
            {
                GuardarEnArchivo(weight);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(string.Format("Error al leer datos del puerto serie: {0}", ex.Message));
        }
    }

    private static void GuardarEnArchivo(string data)
    {
        try
        {
            string rutaArchivo = "C:\\pesos\\pesos.txt";
            // Overwrites the whole file each time, so it always holds only the latest accepted
            // weight.
            File.WriteAllText(rutaArchivo, data);
            Console.WriteLine(string.Format("Datos guardados en {0}", rutaArchivo));
        }
        catch (Exception ex)
        {
            Console.WriteLine(string.Format("Error al guardar datos en el archivo: {0}", ex.Message));
        }
    }

    private static string ExtractWeight(string data)
    {
        // Suponiendo que la cadena de datos tiene un formato como: "0.000 kg"
        // Extraer el valor del peso de la cadena de datos
        // Eliminar la unidad del peso
        string[] parts = data.Replace("kg", "").Trim().Split(' ');
        string weightPart = parts[parts.Length - 1];

        return weightPart;
    }
}
