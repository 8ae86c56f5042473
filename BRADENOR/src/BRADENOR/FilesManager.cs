/*
 * Downloads a file over HTTP into isolated storage in 4 KB chunks, reports fractional progress,
 * and maps every outcome to a DownloadFileResult instead of throwing. It uses its own HttpClient,
 * separate from the kernel's shared one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using System.Net;
using Xamarin.Forms.Renvetro;
using System.Collections.Generic;

namespace BRADENOR
{
	public class FilesManager
	{
		readonly HttpClient httpClient;

		const double reportThreshold = 0.01;

		public FilesManager()
		{
			httpClient = new HttpClient();
		}

		public async Task<DownloadFileResult> DownloadAndSaveFile(string url, IProgress<double> downloadProgress, string fileName, long fileSize, CancellationToken token)
		{ 
			HttpResponseMessage response;
			try
			{
				// ResponseHeadersRead returns once headers arrive, so the body is streamed, not
				// buffered. Any exception here, including cancellation while waiting, is reported
				// as NoConnection.
				response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
			}
			catch (Exception)
			{
				return DownloadFileResult.NoConnection;
			}

			try
			{
				// An error status saves nothing, so its body never stands in for the file.
				if (!response.IsSuccessStatusCode)
					return DownloadFileResult.UnknownError;

				using (var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
				using (var writeStream = Xamarin.Forms.DependencyService.Get<IIsolatedStorage>().OpenWrite(fileName))
				{
					long totalRead = 0;

					byte[] buffer = new byte[4096];
					bool isMoreToRead = true;

					double lastProgress = 0;

					do
					{
						// Cancellation between or during chunk reads surfaces as
						// OperationCanceledException and returns Cancelled.
						token.ThrowIfCancellationRequested();

						int read = await stream.ReadAsync(buffer, 0, buffer.Length, token);

						if (read == 0)
						{
							isMoreToRead = false;
						}
						else
						{
							var data = new byte[read];
							buffer.ToList().CopyTo(0, data, 0, read);

							writeStream.Write(data, 0, data.Length);

							totalRead += read;

							// With fileSize 1,000,000, the first report comes after three chunks
							// (12,288 bytes, about 0.012), and each later report needs another
							// rise above 0.01. The last reported value can therefore stay below
							// 1.0, and returning OK is the completion signal. A fileSize of zero
							// or less reports nothing.
							if (fileSize > 0)
							{
								var current = (double)totalRead / fileSize;

								if (current - lastProgress > reportThreshold)
								{
									lastProgress = current;

									downloadProgress?.Report(current);
								}
							}
						}
					}
					while (isMoreToRead);
				}

				return DownloadFileResult.OK;
			}
			catch (WebException)
			{
				return DownloadFileResult.Interrupted;
			}
			catch (OperationCanceledException)
			{
				return DownloadFileResult.Cancelled;
			}
			catch (Exception e)
			{
				return DownloadFileResult.UnknownError;
			}
			finally
			{
				response.Dispose();
			}
		}
	}
}
