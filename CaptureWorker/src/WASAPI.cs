using NAudio.CoreAudioApi;
using NAudio.Wave;

namespace CaptureWorker
{
  /// <summary>
  /// Plays a wav file once on the default audio endpoint through WASAPI, at a volume from 0 to 1.
  /// The output and the file are closed when playback ends.
  /// </summary>
  public class WASAPI
  {
    private readonly AudioFileReader reader;

    private readonly WasapiOut output;

    public WASAPI(string path, float volume)
    {
      this.reader = new AudioFileReader(path) { Volume = volume };
      this.output = new WasapiOut(AudioClientShareMode.Shared, 200);
      this.output.PlaybackStopped += (sender, e) =>
      {
        this.output.Dispose();
        this.reader.Dispose();
      };
      this.output.Init(this.reader);
      this.output.Play();
    }
  }
}
